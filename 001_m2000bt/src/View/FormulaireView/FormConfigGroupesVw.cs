/*
 * Builds the group-editing form: a table whose single section holds entry, switch, picker and
 * label cells bound by name to a FormConfigGroupesVwMdl. The constructor creates every cell but
 * leaves the section empty. Rows appear only when the view model raises ModeCentraleValueChanged,
 * whose handler rebuilds the section for the central's mode and resizes the table. Most editable
 * cells share the IsFormulaireEnable binding, so the view model can lock them all at once. The
 * first two relay rows are read-only labels that open a ManageRelayVw page when tapped.
 */
using System;
using Xamarin.Forms;

using m2000bt.UILib.Renderer.SwitchType;
using m2000bt.View.FormulaireCell;
using m2000bt.ViewModel;
using m2000bt.ViewModel.FormulaireView;
using m2000bt.Model;
using m2000bt.Model.Constantes;
using m2000bt.Model.Converters;
using m2000bt.UILib.Control;

namespace m2000bt.View.FormulaireView
{
    public class FormConfigGroupesVw : ContentView
    {
        public FormConfigGroupesVwMdl _viewmodel;

        private TableView _tabviewGroupe;
		private TableSection _tabsecGroupe;
        /// <summary>
        /// The cells are kept in fields so AffichageRelayFonctionModeCentrale can re-add the same
        /// instances, with their bindings, each time it rebuilds the section.
        /// </summary>
        public MyTabCell _EntryNomGroupe;
        public MyTabCell _switchPassDroitAntiPassBack;
        public MyTabCell _switchPassDroitEntreeCondi;
        public MyTabCell _switchGroupEnable;
        public MyTabCell _bTypeGroup;
        public MyTabCell _bPlageHoraire;
        public MyTabCell _bCanalRelay1CR;
        public MyTabCell _bCanalRelay2CR;
        public MyTabCell _bCanalRelay3CR;
        public MyTabCell _bCanalRelay4CR;
        public MyTabCell _bCanalRelay3;
        public MyTabCell _bCanalRelay4;

        public FormConfigGroupesVw()
        {
            _tabviewGroupe = new TableView
            {
                Intent = TableIntent.Form,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                HasUnevenRows = true
            };
            TableRoot tabroot = new TableRoot();
            _tabviewGroupe.Root = tabroot;

			_tabsecGroupe = new TableSection(FicLangue.TabSecGroupeTitre);
            // The section is attached empty here and stays empty until the mode-change handler
            // fills it.
            tabroot.Add(_tabsecGroupe);            
            //Nom
            _EntryNomGroupe = new MyTabCell(new Entry());
			_EntryNomGroupe.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_Nom);
			_EntryNomGroupe.EntreeFormulaire.SetBinding(Entry.TextProperty, "NomGroup");
			_EntryNomGroupe.EntreeFormulaire.SetBinding(Entry.IsEnabledProperty, "IsFormulaireEnable");
			//Etat
			_switchGroupEnable = new MyTabCell(new MySwitch { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
			_switchGroupEnable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_GrpEtat);
			_switchGroupEnable.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsFormulaireEnable");
            _switchGroupEnable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsGroupEnable");
            (_switchGroupEnable.EntreeFormulaire as MySwitch).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);           
            //Anti-Passe
            _switchPassDroitAntiPassBack = new MyTabCell(new MySwitch { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
			_switchPassDroitAntiPassBack.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_PasseDroitAntiPassBack);
			_switchPassDroitAntiPassBack.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsFormulaireEnable");
            _switchPassDroitAntiPassBack.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsPassDroitAntiPassBack");
            (_switchPassDroitAntiPassBack.EntreeFormulaire as MySwitch).setTextsSwitch(FicLangue.S_OUI, FicLangue.S_NON);
            //Entree Condi
            _switchPassDroitEntreeCondi = new MyTabCell(new MySwitch { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
			_switchPassDroitEntreeCondi.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_PasseDroitEntreeCondi);
			_switchPassDroitEntreeCondi.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsFormulaireEnable");
            _switchPassDroitEntreeCondi.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsPassdroitEntreeConditionnelle");
            (_switchPassDroitEntreeCondi.EntreeFormulaire as MySwitch).setTextsSwitch(FicLangue.S_OUI, FicLangue.S_NON);
            //Type de Groupe
            _bTypeGroup = new MyTabCell(new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.FromHex("#204474")});
			_bTypeGroup.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_Type);
			// Switch.IsEnabledProperty is the inherited VisualElement.IsEnabledProperty, so this
			// binding enables or disables the picker itself.
			_bTypeGroup.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsFormulaireEnable");
            _bTypeGroup.EntreeFormulaire.SetBinding(Picker.ItemsSourceProperty, "ListTypeGroupDisponibles");
            // SelectedItem is the displayed string from ListTypeGroupDisponibles, and the
            // converter translates between that string and the view model's TypeGroupSelected
            // value.
            _bTypeGroup.EntreeFormulaire.SetBinding(Picker.SelectedItemProperty, new Binding("TypeGroupSelected",
                                                    converter: new TypeIdentifiantStringToNumByte()));
            //Plages Horaires
            _bPlageHoraire = new MyTabCell(new Picker { Title = FicLangue.S_PlageHoraireValiditeGroup, VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.FromHex("#204474")});
			_bPlageHoraire.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_PlageHoraire);
			_bPlageHoraire.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsFormulaireEnable");
			_bPlageHoraire.EntreeFormulaire.SetBinding(Picker.ItemsSourceProperty, "ListPlagesHorairesDisponibles");
			// This follows the same pattern as the type picker: the chosen entry of
			// ListPlagesHorairesDisponibles is converted to and from NumPlageHoraireGroup.
			_bPlageHoraire.EntreeFormulaire.SetBinding(Picker.SelectedItemProperty,new Binding("NumPlageHoraireGroup",
			                                                       converter: new PlageHoraireStringToNumByte()));
            //Canal Relay 1
            _bCanalRelay1CR = new MyTabCell(new Label());
			_bCanalRelay1CR.SetValue(MyTabCell.TitleTextProperty, FicLangue.NomRelai[0]);
            // Relays 1 and 2 are shown as text from Relay1List and Relay2List and have no
            // IsFormulaireEnable binding. They are edited on the page opened by tapping the row.
            _bCanalRelay1CR.EntreeFormulaire.SetBinding(Label.TextProperty, "Relay1List");
            //Canal Relay 2
            _bCanalRelay2CR = new MyTabCell(new Label());
			_bCanalRelay2CR.SetValue(MyTabCell.TitleTextProperty, FicLangue.NomRelai[1]);
			_bCanalRelay2CR.EntreeFormulaire.SetBinding(Label.TextProperty, "Relay2List");
            //Canal Relay 3
            _bCanalRelay3 = new MyTabCell(new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.FromHex("#204474")});
			_bCanalRelay3.SetValue(MyTabCell.TitleTextProperty, FicLangue.NomRelai[2]);
			_bCanalRelay3.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsFormulaireEnable");
			_bCanalRelay3.EntreeFormulaire.SetBinding(Picker.SelectedItemProperty, "CanalSelectedR3");
            //Canal Relay 4
            _bCanalRelay4 = new MyTabCell(new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.FromHex("#204474")});
			// FicLangue.NomRelai must hold at least four names, since indexes 0 to 3 are read for
			// the four relay rows.
			_bCanalRelay4.SetValue(MyTabCell.TitleTextProperty, FicLangue.NomRelai[3]);
			_bCanalRelay4.EntreeFormulaire.SetBinding(Switch.IsEnabledProperty, "IsFormulaireEnable");
			_bCanalRelay4.EntreeFormulaire.SetBinding(Picker.SelectedItemProperty, "CanalSelectedR4");
			
			// Tapping relay row 1 opens a ManageRelayVw for relay index 0, and relay row 2 below
			// uses index 1. The push is posted to the main thread and goes through this view's
			// Navigation.
			_bCanalRelay1CR.Tapped += async (sender, e) =>
			 {
			 	Device.BeginInvokeOnMainThread(async () =>
			                               {
			                               	await Navigation.PushAsync(new ManageRelayVw((byte)0));
				                               });
			 };
			_bCanalRelay2CR.Tapped += async (sender, e) => 
			{
				Device.BeginInvokeOnMainThread(async () => 
				                               {
				                               	await Navigation.PushAsync(new ManageRelayVw((byte)1));
				                               });
			                               };

			Content = _tabviewGroupe;
			
			_viewmodel = new FormConfigGroupesVwMdl();
			// The handler is attached before the view model becomes the BindingContext. The
			// section shows no rows until this event fires.
			_viewmodel.ModeCentraleValueChanged += AffichageRelayFonctionModeCentrale ;
            this.BindingContext = _viewmodel;
        }

        /// <summary>
        /// Affichages Canal Relay selon la fonction MasterCentralNoeud : Si noeud ou no Centrale pas d'affichage des canaux 3 et 4
        /// </summary>
		public void AffichageRelayFonctionModeCentrale(object sender, EventArgs ev)
		{
			// The sender must be the FormConfigGroupesVwMdl itself; any other sender makes
			// viewModel null, and the next line then throws.
			var viewModel = sender as FormConfigGroupesVwMdl;
			
			ConfCentrale_Cst.E_ModeM2000 modeCentrale = viewModel.ModeCentrale;
			
			// Clearing and re-adding the stored cells gives the same order on every call: state,
			// name, type, time range, the relay rows for the mode, then conditional entry and
			// anti-passback.
			_tabsecGroupe.Clear();
            _tabsecGroupe.Add(_switchGroupEnable);
            _tabsecGroupe.Add(_EntryNomGroupe);
            _tabsecGroupe.Add(_bTypeGroup);
            _tabsecGroupe.Add(_bPlageHoraire);
            // EMISSION and MASTER both get the relay 1 and 2 rows. Only MASTER also gets the relay
            // 3 and 4 pickers, and every other mode gets no relay rows.
            if (modeCentrale == ConfCentrale_Cst.E_ModeM2000.EMISSION
                || modeCentrale == ConfCentrale_Cst.E_ModeM2000.MASTER)
            {
                _tabsecGroupe.Add(_bCanalRelay1CR);
                _tabsecGroupe.Add(_bCanalRelay2CR);
            }
            if (modeCentrale == ConfCentrale_Cst.E_ModeM2000.MASTER)
            {
                _tabsecGroupe.Add(_bCanalRelay3);
                _tabsecGroupe.Add(_bCanalRelay4);
            }
            _tabsecGroupe.Add(_switchPassDroitEntreeCondi);
            _tabsecGroupe.Add(_switchPassDroitAntiPassBack);

			// A new TableRoot is assigned after the section is rebuilt, so the TableView lays out
			// the new set of rows.
			TableRoot tabroot = new TableRoot();
            _tabviewGroupe.Root = tabroot;
            tabroot.Add(_tabsecGroupe);
            // Each row gets 50 units: MASTER has 10 rows, giving 500; EMISSION has 8, giving 400;
            // any other mode has 6, giving 300.
            _tabviewGroupe.HeightRequest = _tabsecGroupe.Count * 50;
        }
    }
}
