/*
 * Builds a settings-style table for relay and reader options and binds every control to a view
 * model that the view creates for itself. The constructor makes one name entry and six switch
 * cells. Each cell is bound by property name to the view model, both for its value and for an
 * "IsFormulaireEnable" flag that turns editing on or off. The table section stays empty at first.
 * Its rows are added only when the view model raises ModeCentraleValueChanged, which rebuilds the
 * section and sizes the table to fit.
 */
using System;
using m2000bt.ViewModel.FormulaireView;
using Xamarin.Forms;
using m2000bt.View.FormulaireCell;
using m2000bt.UILib.Renderer;
using m2000bt.UILib.Renderer.SwitchType;
using m2000bt.Model;

using Xamarin.Forms.Xaml;

namespace m2000bt.View.FormulaireView
{
    public class FormConfigRelayetLecteurVw: ContentView
    {
        /// <summary>
        /// View model created in the constructor and used as this view's BindingContext, so every
        /// string-named binding below resolves against it.
        /// </summary>
        public FormConfigRelayetLecteurVwMdl _viewmodel;
        TableView _tabviewGroupe;
        TableSection _tabsecGroupe;

        public MyTabCell _EntryNomGroupe;
        public MyTabCell _switchPassDroitAntiPassBack;
        public MyTabCell _switchPassDroitEntreeCondi;
        public MyTabCell _switchChannel1Enable;
        public MyTabCell _switchChannel2Enable;
        public MyTabCell _switchChannel3Enable;
        public MyTabCell _switchChannel4Enable;
        public MyTabCell _switchBadge1Enable;
        public MyTabCell _switchBadge2Enable;


        public FormConfigRelayetLecteurVw()
        {
            // HasUnevenRows lets the custom cells keep their own heights, and the explicit
            // HeightRequest set in the handler decides the table's size.
            _tabviewGroupe = new TableView() { Intent = TableIntent.Settings, BackgroundColor = Color.FromHex("#F6F9FD"), HasUnevenRows = true, };
            TableRoot tableRoot1 = new TableRoot();
            _tabviewGroupe.Root = tableRoot1;

            // The section is attached to the root here but gets no cells in the constructor, so
            // the table shows only its title until the mode-change handler runs.
            _tabsecGroupe = new TableSection(FicLangue.S_ConfigurationRelais);
            tableRoot1.Add(_tabsecGroupe);

            //Nom Groupe
            _EntryNomGroupe = new MyTabCell(new Entry());
            _EntryNomGroupe.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_Nom);
            // Bindings are declared by property name before BindingContext is assigned; they
            // attach once the view model is set at the end of the constructor.
            _EntryNomGroupe.EntreeFormulaire.SetBinding(Entry.TextProperty, "NomGroup");
            _EntryNomGroupe.EntreeFormulaire.SetBinding(VisualElement.IsEnabledProperty, "IsFormulaireEnable");

            //Channel1
            _switchChannel1Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
            // Switch titles use entries 1 to 6 of S_CanauxUtilisateurs, one per cell in display
            // order; entry 0 is not read in this view.
            _switchChannel1Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[1]);
            _switchChannel1Enable.EntreeFormulaire.SetBinding(VisualElement.IsEnabledProperty, "IsFormulaireEnable");
            // IsToggled starts false in the initializer, and this binding replaces that value with
            // the view model's value once the context is set.
            _switchChannel1Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsChannel1Enable");
            ((MySwitch)_switchChannel1Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

            //Channel2
            _switchChannel2Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
            _switchChannel2Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[2]);
            _switchChannel2Enable.EntreeFormulaire.SetBinding(VisualElement.IsEnabledProperty, "IsFormulaireEnable");
            _switchChannel2Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsChannel2Enable");
            ((MySwitch)_switchChannel2Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

            //Channel3
            _switchChannel3Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
            _switchChannel3Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[3]);
            _switchChannel3Enable.EntreeFormulaire.SetBinding(VisualElement.IsEnabledProperty, "IsFormulaireEnable");
            _switchChannel3Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsChannel3Enable");
            ((MySwitch)_switchChannel3Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

            //Channel4
            _switchChannel4Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
            _switchChannel4Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[4]);
            _switchChannel4Enable.EntreeFormulaire.SetBinding(VisualElement.IsEnabledProperty, "IsFormulaireEnable");
            _switchChannel4Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsChannel4Enable");
            ((MySwitch)_switchChannel4Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

            //Badge1
            _switchBadge1Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
            _switchBadge1Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[5]);
            _switchBadge1Enable.EntreeFormulaire.SetBinding(VisualElement.IsEnabledProperty, "IsFormulaireEnable");
            _switchBadge1Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsBadge1Enable");
            ((MySwitch)_switchBadge1Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

            //Badge2
            _switchBadge2Enable = new MyTabCell(new MySwitch() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsToggled = false });
            _switchBadge2Enable.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_CanauxUtilisateurs[6]);
            _switchBadge2Enable.EntreeFormulaire.SetBinding(VisualElement.IsEnabledProperty, "IsFormulaireEnable");
            _switchBadge2Enable.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsBadge2Enable");
            ((MySwitch)_switchBadge2Enable.EntreeFormulaire).setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);
            
            Content = _tabviewGroupe;

            _viewmodel = new FormConfigRelayetLecteurVwMdl();
            // The handler is attached before BindingContext is assigned, so the view is already
            // listening before the view model becomes the binding source.
            _viewmodel.ModeCentraleValueChanged += AffichageRelayFonctionModeCentrale;
            BindingContext = _viewmodel;

        }

        /// <summary>
        /// Called on every ModeCentraleValueChanged event, it shows the same fixed set of four
        /// channel and two badge switches each time, whatever the new mode value is.
        /// </summary>
        public void AffichageRelayFonctionModeCentrale(object sender, EventArgs ev)
        {
            // Clearing first keeps repeated events from adding the same cells twice, so the
            // section always ends with exactly six rows.
            _tabsecGroupe.Clear();
            _tabsecGroupe.Add(_switchChannel1Enable);
            _tabsecGroupe.Add(_switchChannel2Enable);
            _tabsecGroupe.Add(_switchChannel3Enable);
            _tabsecGroupe.Add(_switchChannel4Enable);
            _tabsecGroupe.Add(_switchBadge1Enable);
            _tabsecGroupe.Add(_switchBadge2Enable);

            // A fresh root is assigned, and the existing section is moved into it, so the
            // TableView rebuilds its rows from the new content.
            TableRoot tableRoot1 = new TableRoot();
            _tabviewGroupe.Root = tableRoot1;
            tableRoot1.Add(_tabsecGroupe);
            // Height is 50 units per row: with six switch cells, 6 × 50 gives a HeightRequest of
            // 300.
            _tabviewGroupe.HeightRequest = _tabsecGroupe.Count * 50;
        }
    }
}
