/*
 * Edits up to five date periods of one type inside a table form, with a save button in the footer.
 * Each of the five MyPeriodeCell rows binds an enable switch and a start and end date to the
 * numbered view model properties Periode1 to Periode5. When a cell's enabled state changes,
 * ResizeCellPeriode adds up the heights of all the cells and sets that sum as the table height.
 * The type string is passed unchanged to GestionPeriodesVwMdl, which is set as BindingContext last
 * so every binding path resolves against it.
 */
#region using
using System;
using System.Linq;
using Xamarin.Forms;
using m2000bt.View;
using m2000bt.UILib;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.Model;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires;
using m2000bt.View._Base;
#endregion

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires
{
    /// <summary>
    /// Page de gestion des périodes
    /// </summary>
    public class GestionPeriodesVw : BasePageFooter
    {
        #region propriétés
        /// <summary>
        /// The table is kept as a field because ResizeCellPeriode sets its height after
        /// construction.
        /// </summary>
        private TableView _tabviewPeriodes;
        /// <summary>
        /// The section is kept so ResizeCellPeriode can walk its cells; it must hold only
        /// MyPeriodeCell instances.
        /// </summary>
        private TableSection _tabSecConfigPeriodes;
        private MyPeriodeCell _periodecell1;
        private MyPeriodeCell _periodecell2;
        private MyPeriodeCell _periodecell3;
        private MyPeriodeCell _periodecell4;
        private MyPeriodeCell _periodecell5;
        #endregion propriétés

        #region constructeur
        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="titre">Titre de la page</param>
        /// <param name="Type">Type de période transmis au modèle de vue</param>
        public GestionPeriodesVw(string titre, string Type)
        {
            Content = Content;
            Title = titre;

            #region Init
            // Form intent with uneven rows lets each period cell report its own height instead of
            // sharing one fixed row height.
            _tabviewPeriodes = new TableView
            {
                Intent = TableIntent.Form,
                HasUnevenRows = true,
                BackgroundColor = Xamarin.Forms.Color.FromHex("#F6F9FD"),
            };

            var root = new TableRoot
            {
            };

            _tabviewPeriodes.Root = root;


            _tabSecConfigPeriodes = new TableSection();
            _periodecell1 = new MyPeriodeCell();
            // The title is set directly, not bound, as the shared period label followed by the
            // cell's number.
            _periodecell1.SetValue(MyPeriodeCell.TitleTextProperty, FicLangue.S_Question55 + " 1");
            // Periode1Enable is bound twice, to the cell property and to the inner switch, so the
            // cell state and the switch follow the same view model value.
            _periodecell1.SetBinding(MyPeriodeCell.PeriodeEnableProperty, "Periode1Enable");
            _periodecell1._isPeriodeEnable.SetBinding(Switch.IsToggledProperty, "Periode1Enable");
            _periodecell1._dateDebut.SetBinding(DatePicker.DateProperty, "Periode1DateDebut");
            _periodecell1._dateFin.SetBinding(DatePicker.DateProperty, "Periode1DateFin");
            // Each cell raises this event when its enabled state changes, and every cell shares
            // the one resize handler.
            _periodecell1.IsEnablePeriodeChanged += this.ResizeCellPeriode;
            _tabSecConfigPeriodes.Add(_periodecell1);

            _periodecell2 = new MyPeriodeCell();
            _periodecell2.SetValue(MyPeriodeCell.TitleTextProperty, FicLangue.S_Question55 + " 2");
            _periodecell2.SetBinding(MyPeriodeCell.PeriodeEnableProperty, "Periode2Enable");
            _periodecell2._isPeriodeEnable.SetBinding(Switch.IsToggledProperty, "Periode2Enable");
            _periodecell2._dateDebut.SetBinding(DatePicker.DateProperty, "Periode2DateDebut");
            _periodecell2._dateFin.SetBinding(DatePicker.DateProperty, "Periode2DateFin");
            _periodecell2.IsEnablePeriodeChanged += this.ResizeCellPeriode;
            _tabSecConfigPeriodes.Add(_periodecell2);

            _periodecell3 = new MyPeriodeCell();
            _periodecell3.SetValue(MyPeriodeCell.TitleTextProperty, FicLangue.S_Question55 + " 3");
            _periodecell3.SetBinding(MyPeriodeCell.PeriodeEnableProperty, "Periode3Enable");
            _periodecell3._isPeriodeEnable.SetBinding(Switch.IsToggledProperty, "Periode3Enable");
            _periodecell3._dateDebut.SetBinding(DatePicker.DateProperty, "Periode3DateDebut");
            _periodecell3._dateFin.SetBinding(DatePicker.DateProperty, "Periode3DateFin");
            _periodecell3.IsEnablePeriodeChanged += this.ResizeCellPeriode;
            _tabSecConfigPeriodes.Add(_periodecell3);

            _periodecell4 = new MyPeriodeCell();
            _periodecell4.SetValue(MyPeriodeCell.TitleTextProperty, FicLangue.S_Question55 + " 4");
            _periodecell4.SetBinding(MyPeriodeCell.PeriodeEnableProperty, "Periode4Enable");
            _periodecell4._isPeriodeEnable.SetBinding(Switch.IsToggledProperty, "Periode4Enable");
            _periodecell4._dateDebut.SetBinding(DatePicker.DateProperty, "Periode4DateDebut");
            _periodecell4._dateFin.SetBinding(DatePicker.DateProperty, "Periode4DateFin");
            _periodecell4.IsEnablePeriodeChanged += this.ResizeCellPeriode;
            _tabSecConfigPeriodes.Add(_periodecell4);

            _periodecell5 = new MyPeriodeCell();
            _periodecell5.SetValue(MyPeriodeCell.TitleTextProperty, FicLangue.S_Question55 + " 5");
            _periodecell5.SetBinding(MyPeriodeCell.PeriodeEnableProperty, "Periode5Enable");
            _periodecell5._isPeriodeEnable.SetBinding(Switch.IsToggledProperty, "Periode5Enable");
            _periodecell5._dateDebut.SetBinding(DatePicker.DateProperty, "Periode5DateDebut");
            _periodecell5._dateFin.SetBinding(DatePicker.DateProperty, "Periode5DateFin");
            _periodecell5.IsEnablePeriodeChanged += this.ResizeCellPeriode;
            _tabSecConfigPeriodes.Add(_periodecell5);

            root.Add(_tabSecConfigPeriodes);
            setContentChildren(_tabviewPeriodes);
            #endregion Init

            // Two equal star columns, so the save button in the second column gets the right half
            // of the footer.
            Grid lGridButtonLayout = new Grid()
            {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                },
            };

            MyButtonGray lBtnSave = new MyButtonGray()
            {
                Image = "ic_save_blue_up.png",
                BackgroundColor = Xamarin.Forms.Color.DarkGray,
                Text = FicLangue.S_Valider,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0),
                WidthRequest = App.ScreenWidth80percent,
            };
            lBtnSave.setPathsImage("ic_save_blue_up", "ic_save_blue_down");


            // The view model both runs the save and decides through SauvegarderCommandVisible
            // whether the button shows at all.
            lBtnSave.SetBinding(Button.CommandProperty, "SauvegarderCommand");
            lBtnSave.SetBinding(VisualElement.IsVisibleProperty, "SauvegarderCommandVisible");
            // Left 1 and right 2 mean column 1 only, row 0 only, because the right and bottom
            // bounds are exclusive.
            lGridButtonLayout.Children.Add(lBtnSave, 1, 2, 0, 1);

            setFooterChildren(lGridButtonLayout, 70);
            BindingContext = new GestionPeriodesVwMdl(Navigation, Type);
        }
        #endregion constructeur

        /// <summary>
        /// The sender is ignored: the table height is rebuilt from all five cells each time, not
        /// adjusted by the cell that changed.
        /// </summary>
        private void ResizeCellPeriode(object sender, EventArgs ev)
        {
            int lCompteurHeightCell = 0;
            // ToList takes a copy of the section's cells with System.Linq, so the sum walks a
            // fixed snapshot.
            foreach (Cell ligne in _tabSecConfigPeriodes.ToList())
            {
                // The cast assumes every row is a MyPeriodeCell; any other cell type would give
                // null here and throw. With heights 60, 60, 200, 60 and 60 the total is 440.
                lCompteurHeightCell += (ligne as MyPeriodeCell)._heightCell;
            }
            // HeightRequest is only a request, so the layout may still give the table a different
            // size.
            _tabviewPeriodes.HeightRequest = lCompteurHeightCell;
        }
    }
}
