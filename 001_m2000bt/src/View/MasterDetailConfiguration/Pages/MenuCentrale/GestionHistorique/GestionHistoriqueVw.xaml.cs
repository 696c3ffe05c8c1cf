/*
 * Builds an event-history page with two parts. A grouped ListView, bound to ListHistoriqueGrouped,
 * shows MyHistoriqueCell rows under MyGroupHistoriqueCell headers. A footer form lets the user
 * pick a start date and a number of days, then read or export events. The date picker binds to
 * DateDebut, and both the entry and the stepper bind to NbJourToView, so typing in one moves the
 * other through the view model. The read and export buttons invoke LectureEventCommand and
 * ExportEventsCommand, and IsValidHistButtonEnabled decides whether export is shown. The view
 * model is created here and its listViewHeightChanged event is subscribed before it becomes the
 * binding context.
 */
using System;

using Xamarin.Forms;
using m2000bt.Model;
using m2000bt.ViewModel._Base;
using m2000bt.View._Base;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes;
using m2000bt.View.FormulaireView;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionHistorique;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires;
using m2000bt.UILib.Control;
using m2000bt.UILib.Renderer.ButtonType;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionHistorique
{
    public class GestionHistoriqueVw : BasePageFooter
    {

        private ListView _listviewgroup;
        public GestionHistoriqueVw()
        {
            Title = FicLangue.S_GestionEvenements;
            Content = Content;


            // RecycleElement reuses cells while scrolling. Grouping means each element of the
            // bound source is a group of rows.
            _listviewgroup = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorColor = Color.FromHex("#813100"),
                BackgroundColor = Color.FromHex("#F6F9FD"),
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false,
                IsGroupingEnabled = true
            };

            _listviewgroup.SetBinding(ListView.ItemsSourceProperty, "ListHistoriqueGrouped");

            //Group
            DataTemplate groupTemplate = new DataTemplate(typeof(MyHistoriqueCell));
            _listviewgroup.ItemTemplate = groupTemplate;

            DataTemplate groupgroupTemplate = new DataTemplate(typeof(MyGroupHistoriqueCell));
            _listviewgroup.GroupHeaderTemplate = groupgroupTemplate;

            setContentChildren(_listviewgroup);

            Grid _bottomGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#204474"),
                RowSpacing = 2,
                ColumnSpacing = 5,
                Padding = new Thickness(5, 10, 5, 15)
            };

            // The footer has three rows of 50, 50 and 70 units and four columns. Example for a
            // 500-wide footer: subtract padding (10) and three column spacings (15) to get 475.
            // The fixed 180 column leaves 295 to share 1 : 0.3 : 0.3, giving about 184, 55 and 55.
            _bottomGrid.RowDefinitions.Add(
          new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });

            _bottomGrid.RowDefinitions.Add(
                 new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });

            _bottomGrid.RowDefinitions.Add(
                 new RowDefinition { Height = new GridLength(70, GridUnitType.Absolute) });

            _bottomGrid.ColumnDefinitions.Add(
            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            _bottomGrid.ColumnDefinitions.Add(
            new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });

            _bottomGrid.ColumnDefinitions.Add(
            new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });

            _bottomGrid.ColumnDefinitions.Add(
            new ColumnDefinition { Width = new GridLength(180, GridUnitType.Absolute) });


            Label _tDebut = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.White,
                FontSize = 15,
                Text = FicLangue.S_DateDebut
            };
            // DatePicker.Date binds two-way by default, so the chosen date is written back to
            // DateDebut.
            DatePicker _dateDebut = new DatePicker
            {
                TextColor = Color.White,
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,

            }; _dateDebut.SetBinding(DatePicker.DateProperty, "DateDebut");

            Label _tNbJours = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.White,
                FontSize = 15,
                Text = FicLangue.S_NombreDeJours
            };

            Entry _edNbJours = new Entry
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 70,
                TextColor = Color.White,
                FontSize = 20,
                Keyboard = Keyboard.Numeric,
                BackgroundColor = Color.DarkGray,
            };
            // Entry.Text binds two-way by default. The converter turns NbJourToView into text for
            // display and the typed text back into the property's value.
            _edNbJours.SetBinding(Entry.TextProperty, new Binding("NbJourToView", BindingMode.Default, new m2000bt.Model.Converters.Uint16ToStringConverter()));

            // The 1 to 30 range applies only to the stepper. The entry bound to the same property
            // has no range set here.
            Stepper _stepNbreJours = new Stepper()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Minimum = 1,
                Maximum = 30
            }; _stepNbreJours.SetBinding(Stepper.ValueProperty, "NbJourToView");

            MyButtonGray _readEvent = new MyButtonGray()
            {
                Image = "ic_historique_blue_up.png",
                BackgroundColor = Color.DarkGray,

                Text = FicLangue.S_Evenements,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            }; _readEvent.SetBinding(Button.CommandProperty, "LectureEventCommand");
            _readEvent.setPathsImage("ic_historique_blue_up", "ic_historique_blue_down");




            MyButtonGray _exportEvent = new MyButtonGray()
            {
                Image = "ic_save_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = FicLangue.S_Sauvegarder,
                IsVisible = false,
            };
            _exportEvent.SetBinding(Button.CommandProperty, "ExportEventsCommand");
            _exportEvent.SetBinding(IsVisibleProperty, "IsValidHistButtonEnabled");
            _exportEvent.setPathsImage("ic_save_blue_up", "ic_save_blue_down");

            // Row 0 puts the caption in column 0 and lets the date span columns 1 to 3. Row 1 puts
            // the entry across the two 0.3 columns and the stepper in the 180 column. Row 2 puts
            // export across the first three columns and read in the 180 column.
            _bottomGrid.Children.Add(_tDebut, 0, 1, 0, 1);
            _bottomGrid.Children.Add(_dateDebut, 1, 4, 0, 1);

            _bottomGrid.Children.Add(_tNbJours, 0, 1, 1, 2);
            _bottomGrid.Children.Add(_edNbJours, 1, 3, 1, 2);
            _bottomGrid.Children.Add(_stepNbreJours, 3, 4, 1, 2);

            _bottomGrid.Children.Add(_exportEvent, 0, 3, 2, 3);


            _bottomGrid.Children.Add(_readEvent, 3, 4, 2, 3);


            setFooterChildren(_bottomGrid, 175);



            GestionHistoriqueVwMdl _viewmodel = new GestionHistoriqueVwMdl(Navigation);
            _viewmodel.listViewHeightChanged += listViewHeightChange;




            BindingContext = _viewmodel;
        }
        public void listViewHeightChange(object sender, EventArgs ev)
        {
        }
          
        

        protected override bool OnBackButtonPressed()
        {
            // Returning true stops the default pop; retourAccueil handles the navigation instead.
            m2000bt.Model.ObjetModifie.MyAppNavigationPage.retourAccueil();
            return true;
        }
    }
}
