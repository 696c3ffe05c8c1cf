/*
 * Builds a form page for one relay, chosen by index, as a table section of six switch rows: four
 * user channels and two badges. Each switch's enabled state binds to a shared flag,
 * IsChannelEnable or IsBadgeEnable. Its toggle binds to a per-row flag on the view model, which is
 * created last and set as the binding context. AffichageRelayFonctionModeCentrale, an event
 * handler, rebuilds the table from the same cells and sizes it at 50 per row. CleanupPage releases
 * the view models.
 */
using m2000bt.ViewModel.FormulaireView;
using m2000bt.UILib.Renderer.SwitchType;
using m2000bt.Model;
using m2000bt.View._Base;
using m2000bt.View.FormulaireCell;

using Xamarin.Forms;
using System;

namespace m2000bt.View.FormulaireView
{
	public class ManageRelayVw : BasePageFooter
	{
		ManageRelayVwMdl _viewmodel;
        FormConfigPlageHoraireVw _viewShow;

        TableView _tabviewGroupe;
		TableSection _tabsecGroupe;

		public MyTabCell _EntryNomRelay;

		public MyTabCell _switchChannel1Enable;
		public MyTabCell _switchChannel2Enable;
        public MyTabCell _switchChannel3Enable;

        public MyTabCell _switchChannel4Enable;
		public MyTabCell _switchBadge1Enable;
		public MyTabCell _switchBadge2Enable;

        /// <summary>
        /// numRelaySelected is a zero-based index: it picks the section title from
        /// FicLangue.NomRelai and is shown one higher in the default name, so 0 gives "Relay #1".
        /// </summary>
        public ManageRelayVw(byte numRelaySelected) : base()
		{
			Content = base.Content;
			this.Title = FicLangue.TabSecGroupeTitre;

			#region SECTION GROUPE

			// HasUnevenRows lets each cell keep its own height instead of a uniform row height.
			_tabviewGroupe = new TableView { Intent = TableIntent.Form, BackgroundColor = Color.FromHex("#F6F9FD"), HasUnevenRows = true };

			TableRoot tabrootGroupe = new TableRoot();
			_tabviewGroupe.Root = tabrootGroupe;

			_tabsecGroupe = new TableSection(FicLangue.NomRelai[numRelaySelected]);
			tabrootGroupe.Add(_tabsecGroupe);

		
			// The parentheses make the addition happen before concatenation; without them index 0
			// would produce "Relay #01".
			_EntryNomRelay = new MyTabCell(new Entry() {Text = "Relay #" + (numRelaySelected+1)});
			_EntryNomRelay.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_Nom);
			// Entry.Text binds two-way by default, so edits flow back to NomGroup on the view
			// model assigned as BindingContext at the end of the constructor.
			_EntryNomRelay.EntreeFormulaire.SetBinding(Entry.TextProperty, "NomGroup");
			_EntryNomRelay.EntreeFormulaire.SetBinding(Entry.IsEnabledProperty, "IsFormulaireEnable");

			_switchChannel1Enable = new MyTabCell(new MySwitch() {HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false});
			// Row titles use FicLangue.S_CanauxUtilisateurs indexes 1 to 6, one per switch in
			// display order.
			_switchChannel1Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[1]); 
			_switchChannel1Enable.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsChannelEnable");
			// IsToggled binds two-way by default, so the false set above is replaced by
			// IsChannel1Enable once the context is set, and user toggles write back to it.
			_switchChannel1Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsChannel1Enable");
			((MySwitch)_switchChannel1Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

			_switchChannel2Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
			_switchChannel2Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[2]);
			_switchChannel2Enable.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsChannelEnable");
			_switchChannel2Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsChannel2Enable");
			((MySwitch)_switchChannel2Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

			_switchChannel3Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });

			_switchChannel3Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[3]);
			_switchChannel3Enable.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsChannelEnable");
			_switchChannel3Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsChannel3Enable");
			((MySwitch)_switchChannel3Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

			_switchChannel4Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
			_switchChannel4Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[4]);
			_switchChannel4Enable.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsChannelEnable");
			_switchChannel4Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsChannel4Enable");
			((MySwitch)_switchChannel4Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

			_switchBadge1Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
			_switchBadge1Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[5]);
			_switchBadge1Enable.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsBadgeEnable");
			_switchBadge1Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsBadge1Enable");
			((MySwitch)_switchBadge1Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

			_switchBadge2Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
			_switchBadge2Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[6]);
			_switchBadge2Enable.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsBadgeEnable");
			_switchBadge2Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsBadge2Enable");
			((MySwitch)_switchBadge2Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

			Content = _tabviewGroupe;
			_tabsecGroupe.Clear();
			// The order of Add calls fixes the on-screen order: channels 1 to 4, then badges 1 and
			// 2.
			_tabsecGroupe.Add(_switchChannel1Enable);
			_tabsecGroupe.Add(_switchChannel2Enable);
			_tabsecGroupe.Add(_switchChannel3Enable);
			_tabsecGroupe.Add(_switchChannel4Enable);
			_tabsecGroupe.Add(_switchBadge1Enable);
			_tabsecGroupe.Add(_switchBadge2Enable);
			#endregion

			//Instance view model
			_viewmodel = new ManageRelayVwMdl(Navigation, numRelaySelected);
		    // Bindings declared above resolve against this view model only once it becomes the
		    // context, and the view model receives the page's Navigation.
		    BindingContext = _viewmodel;
		}

        public void AffichageRelayFonctionModeCentrale(Object sender, EventArgs ev)
        {
            // The sender must be a FormConfigRelayetLecteurVwMdl: any other sender makes the as
            // cast yield null, and reading ModeCentrale then throws NullReferenceException.
            var ModeCentrale = (sender as FormConfigRelayetLecteurVwMdl).ModeCentrale;
            //AFFICHAGE DES CANAUX A PARAMETRER

			_tabsecGroupe.Clear();
			_tabsecGroupe.Add(_switchChannel1Enable);
			_tabsecGroupe.Add(_switchChannel2Enable);
			_tabsecGroupe.Add(_switchChannel3Enable);
			_tabsecGroupe.Add(_switchChannel4Enable);
			_tabsecGroupe.Add(_switchBadge1Enable);
			_tabsecGroupe.Add(_switchBadge2Enable);
			
			// A fresh TableRoot is assigned and then given the section, so the table is rebuilt
			// with this one section.
			TableRoot tabrootChannelUtilisateur = new TableRoot();
			_tabviewGroupe.Root = tabrootChannelUtilisateur;

			tabrootChannelUtilisateur.Add(_tabsecGroupe);
			// The height is 50 per row: six cells give a requested height of 300.
			_tabviewGroupe.HeightRequest = _tabsecGroupe.Count * 50;
        }

		#region Methods
		/// <summary>
		/// Releases this page's view model, and the one held by _viewShow when that view exists.
		/// </summary>
		public override void CleanupPage()
		{
			_viewmodel.cleanUp();
            if (_viewShow != null)
                _viewShow._viewmodel.cleanUp();
		}
        #endregion
    }
}
