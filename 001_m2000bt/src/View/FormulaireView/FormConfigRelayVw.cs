/*
 * Builds a relay configuration form as a TableView holding four relay cells, each bound to
 * relay-numbered properties of a FormConfigRelayVwMdl created in the constructor. When the view
 * model raises ModeCentraleValueChanged, the section is rebuilt with two or four of the same cell
 * objects, according to the mode. The table's HeightRequest is then recomputed from each shown
 * cell's _heightCell. A cell raising IsModeRelaiChanged triggers the same height calculation over
 * whichever section is currently displayed.
 */
using System;
using System.Linq;

using Xamarin.Forms;

namespace m2000bt.View.FormulaireView
{
    public class FormConfigRelayVw : ContentView
    {
        #region Composants
        /// <summary>
        /// Public so other code can reach the view model that this view creates and uses as its
        /// BindingContext.
        /// </summary>
        public ViewModel.FormulaireView.FormConfigRelayVwMdl _viewmodel;
        TableView tabviewRelais;
        TableSection tabSecConfigRelais;
        /// <summary>
        /// The four cells are created once and kept in fields, so they can be put into each rebuilt
        /// section without losing their bindings or handlers.
        /// </summary>
        View.FormulaireCell.MyRelaiTabCell BmodeRelai1;
        View.FormulaireCell.MyRelaiTabCell BmodeRelai2;
        View.FormulaireCell.MyRelaiTabCell BmodeRelai3;
        View.FormulaireCell.MyRelaiTabCell BmodeRelai4;
        #endregion
        public FormConfigRelayVw()
        {
            // HasUnevenRows lets each relay cell use its own height.
            this.tabviewRelais = new TableView
            {
                Intent = TableIntent.Form,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                HasUnevenRows=true
            };
            TableRoot tabRoot = new TableRoot();
            tabviewRelais.Root = tabRoot;

            // This first section always shows all four relays, until the view model first reports
            // a mode.
            tabSecConfigRelais = new TableSection("Configuration des relais");
            
            // Titles come from NomRelai indexes 0 to 3, so that array needs at least four entries.
            this.BmodeRelai1 = new View.FormulaireCell.MyRelaiTabCell
            {
                TitleText = Model.FicLangue.NomRelai[0],
            };
            // Every path here is resolved against the view model only once BindingContext is set
            // at the end of the constructor, so the bindings can be declared first.
            BmodeRelai1.SetBinding(View.FormulaireCell.MyRelaiTabCell.ModeRelaiProperty, new Binding("ModeRelai1"));
            BmodeRelai1._ValidationSwitch.SetBinding(Switch.IsToggledProperty, "IsConditionnalInput1Enable");
            // A cell whose relay mode changes can also change height, so the table height must be
            // recalculated.
            BmodeRelai1.IsModeRelaiChanged += ResizeCellRelais;
            BmodeRelai1._bPlageHoraireForce.SetBinding(Picker.ItemsSourceProperty, "ListPlagesHorairesDisponibles");
            // The picker's selected item passes through PlageHoraireStringToNumByte on its way to
            // and from the relay 1 property of the view model.
            BmodeRelai1._bPlageHoraireForce.SetBinding(Picker.SelectedItemProperty, new Binding("NumPlageHoraireOuvertureForceRelais1Selected", converter: new Model.Converters.PlageHoraireStringToNumByte()));
            BmodeRelai1._bPlageHoraireNormale.SetBinding(Picker.ItemsSourceProperty, "ListPlagesHorairesDisponibles");
            BmodeRelai1._bPlageHoraireNormale.SetBinding(Picker.SelectedItemProperty, new Binding("NumPlageHoraireOuvertureNormaleRelais1Selected", converter: new Model.Converters.PlageHoraireStringToNumByte()));

            BmodeRelai1._relaiEnableSwitch.SetBinding(Switch.IsToggledProperty, "IsRelais1Enable");

            // The hours, minutes and seconds pickers bind by index, so the view model properties
            // hold picker positions; only the hours binding here states its mode explicitly.
            BmodeRelai1._tempoHH.SetBinding(Picker.SelectedIndexProperty, new Binding("HHTempRelay1Selected", BindingMode.TwoWay));
            BmodeRelai1._tempoMM.SetBinding(Picker.SelectedIndexProperty, "MMTempRelay1Selected");
            BmodeRelai1._tempoSS.SetBinding(Picker.SelectedIndexProperty, "SSTempRelay1Selected");

            // Relays 2 to 4 below repeat this wiring, each bound to the properties carrying its
            // own number.
            tabSecConfigRelais.Add(BmodeRelai1);

            this.BmodeRelai2 = new View.FormulaireCell.MyRelaiTabCell
            {
                TitleText = Model.FicLangue.NomRelai[1],
            };
            BmodeRelai2.SetBinding(View.FormulaireCell.MyRelaiTabCell.ModeRelaiProperty, new Binding("ModeRelai2"));
            BmodeRelai2._ValidationSwitch.SetBinding(Switch.IsToggledProperty, "IsConditionnalInput2Enable");
            BmodeRelai2.IsModeRelaiChanged += ResizeCellRelais;
            BmodeRelai2._bPlageHoraireForce.SetBinding(Picker.ItemsSourceProperty, "ListPlagesHorairesDisponibles");
            BmodeRelai2._bPlageHoraireForce.SetBinding(Picker.SelectedItemProperty, new Binding("NumPlageHoraireOuvertureForceRelais2Selected", converter: new Model.Converters.PlageHoraireStringToNumByte()));
            BmodeRelai2._bPlageHoraireNormale.SetBinding(Picker.ItemsSourceProperty, "ListPlagesHorairesDisponibles");
            BmodeRelai2._bPlageHoraireNormale.SetBinding(Picker.SelectedItemProperty, new Binding("NumPlageHoraireOuvertureNormaleRelais2Selected", converter: new Model.Converters.PlageHoraireStringToNumByte()));

            BmodeRelai2._relaiEnableSwitch.SetBinding(Switch.IsToggledProperty, "IsRelais2Enable");

            BmodeRelai2._tempoHH.SetBinding(Picker.SelectedIndexProperty, "HHTempRelay2Selected");
            BmodeRelai2._tempoMM.SetBinding(Picker.SelectedIndexProperty, "MMTempRelay2Selected");
            BmodeRelai2._tempoSS.SetBinding(Picker.SelectedIndexProperty, "SSTempRelay2Selected");

            tabSecConfigRelais.Add(BmodeRelai2);

            this.BmodeRelai3 = new View.FormulaireCell.MyRelaiTabCell
            {
                TitleText = Model.FicLangue.NomRelai[2],
            };
            BmodeRelai3.SetBinding(View.FormulaireCell.MyRelaiTabCell.ModeRelaiProperty, new Binding("ModeRelai3"));
            BmodeRelai3._ValidationSwitch.SetBinding(Switch.IsToggledProperty, "IsConditionnalInput3Enable");
            BmodeRelai3.IsModeRelaiChanged += ResizeCellRelais;
            BmodeRelai3._bPlageHoraireForce.SetBinding(Picker.ItemsSourceProperty, "ListPlagesHorairesDisponibles");
            BmodeRelai3._bPlageHoraireForce.SetBinding(Picker.SelectedItemProperty, new Binding("NumPlageHoraireOuvertureForceRelais3Selected", converter: new Model.Converters.PlageHoraireStringToNumByte()));
            BmodeRelai3._bPlageHoraireNormale.SetBinding(Picker.ItemsSourceProperty, "ListPlagesHorairesDisponibles");
            BmodeRelai3._bPlageHoraireNormale.SetBinding(Picker.SelectedItemProperty, new Binding("NumPlageHoraireOuvertureNormaleRelais3Selected", converter: new Model.Converters.PlageHoraireStringToNumByte()));
            BmodeRelai3._relaiEnableSwitch.SetBinding(Switch.IsToggledProperty, "IsRelais3Enable");

            BmodeRelai3._tempoHH.SetBinding(Picker.SelectedIndexProperty, "HHTempRelay3Selected");
            BmodeRelai3._tempoMM.SetBinding(Picker.SelectedIndexProperty, "MMTempRelay3Selected");
            BmodeRelai3._tempoSS.SetBinding(Picker.SelectedIndexProperty, "SSTempRelay3Selected");

            tabSecConfigRelais.Add(BmodeRelai3);

            this.BmodeRelai4 = new View.FormulaireCell.MyRelaiTabCell
            {
                TitleText = Model.FicLangue.NomRelai[3],
            };
            BmodeRelai4.SetBinding(View.FormulaireCell.MyRelaiTabCell.ModeRelaiProperty, new Binding("ModeRelai4"));
            BmodeRelai4._ValidationSwitch.SetBinding(Switch.IsToggledProperty, "IsConditionnalInput4Enable");
            BmodeRelai4.IsModeRelaiChanged += ResizeCellRelais;
            BmodeRelai4._bPlageHoraireForce.SetBinding(Picker.ItemsSourceProperty, "ListPlagesHorairesDisponibles");
            BmodeRelai4._bPlageHoraireForce.SetBinding(Picker.SelectedItemProperty, new Binding("NumPlageHoraireOuvertureForceRelais4Selected", converter: new Model.Converters.PlageHoraireStringToNumByte()));
            BmodeRelai4._bPlageHoraireNormale.SetBinding(Picker.ItemsSourceProperty, "ListPlagesHorairesDisponibles");
            BmodeRelai4._bPlageHoraireNormale.SetBinding(Picker.SelectedItemProperty, new Binding("NumPlageHoraireOuvertureNormaleRelais4Selected", converter: new Model.Converters.PlageHoraireStringToNumByte()));

            BmodeRelai4._relaiEnableSwitch.SetBinding(Switch.IsToggledProperty, "IsRelais4Enable");

            BmodeRelai4._tempoHH.SetBinding(Picker.SelectedIndexProperty, "HHTempRelay4Selected");
            BmodeRelai4._tempoMM.SetBinding(Picker.SelectedIndexProperty, "MMTempRelay4Selected");
            BmodeRelai4._tempoSS.SetBinding(Picker.SelectedIndexProperty, "SSTempRelay4Selected");

            tabSecConfigRelais.Add(BmodeRelai4);

            tabRoot.Add(tabSecConfigRelais);

            Content = tabviewRelais;
            // The view model is created after all cells are wired.
            _viewmodel = new ViewModel.FormulaireView.FormConfigRelayVwMdl();
            // Subscribing before BindingContext is set means no mode change raised after
            // assignment is missed.
            this._viewmodel.ModeCentraleValueChanged += this.OnModeCentraleChanged;

            BindingContext = _viewmodel;
        }

        /// <summary>
        /// Rebuilds the displayed section for the mode reported by the view model, then resizes the
        /// table.
        /// </summary>
        private void OnModeCentraleChanged(object sender, EventArgs ev)
        {
            // The sender must be the view model; any other sender makes this cast null and the
            // property read throws.
            Model.Constantes.ConfCentrale_Cst.E_ModeM2000 modemanip = (sender as ViewModel.FormulaireView.FormConfigRelayVwMdl).ModeCentrale;
            int hauteur=0;
            TableRoot newRoot = new TableRoot();
            // The field is replaced rather than cleared, so that ResizeCellRelais later measures
            // only the cells shown for the current mode.
            tabSecConfigRelais = new TableSection("Configuration des relais");
  
            // SIMPLE shows relays 1 and 2, MASTER shows all four, and any other mode leaves the
            // section empty.
            if (modemanip == Model.Constantes.ConfCentrale_Cst.E_ModeM2000.SIMPLE)
            {
                tabSecConfigRelais.Add(BmodeRelai1);
                tabSecConfigRelais.Add(BmodeRelai2);
            }
            else if (modemanip == Model.Constantes.ConfCentrale_Cst.E_ModeM2000.MASTER)
            {
                tabSecConfigRelais.Add(BmodeRelai1);
                tabSecConfigRelais.Add(BmodeRelai2);

                tabSecConfigRelais.Add(BmodeRelai3);
                tabSecConfigRelais.Add(BmodeRelai4);
            }
            // Building a new root and assigning it in one step replaces the whole table content at
            // once.
            newRoot.Add(tabSecConfigRelais);

            // Every entry must be a MyRelaiTabCell, or the cast yields null and reading
            // _heightCell throws.
            foreach (var item in tabSecConfigRelais.ToList())
            {
                hauteur =hauteur + (item as View.FormulaireCell.MyRelaiTabCell)._heightCell;
            }
            tabviewRelais.Root = newRoot;
            // newRoot.Count counts sections, which is one here, so 70 is added once. For example,
            // two cells of heights 200 and 150 in SIMPLE mode give 350 + 70 = 420.
            tabviewRelais.HeightRequest = hauteur + ((newRoot.Count) * (70));
        }

        /// <summary>
        /// Called when any relay cell changes mode, including cells not currently shown.
        /// </summary>
        private void ResizeCellRelais(object sender, EventArgs ev)
        {
            int hauteur = 0;
            // Sums _heightCell over the current section, which holds either the initial four cells
            // or the set chosen by the last mode change.
            foreach (var item in tabSecConfigRelais.ToList())
            {
                hauteur = hauteur + (item as View.FormulaireCell.MyRelaiTabCell)._heightCell;
            }
            // The fixed 70 matches the single-section allowance used in OnModeCentraleChanged, so
            // both paths give the same height for the same cells.
            tabviewRelais.HeightRequest =  hauteur + 70 ;
        }
    }
}
