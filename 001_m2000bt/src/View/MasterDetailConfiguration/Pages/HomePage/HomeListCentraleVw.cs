/*
 * Lays out a list of centrals in the upper part and a reload button with an exit notice in the
 * lower part, all driven by one HomeListCentraleVwMdl. The constructor builds the CentralListVw
 * first, hands it and this view's Navigation to the view model, then routes the list's tap and
 * selection events to that view model's handlers. The reload button passes the same list instance
 * to RefreshListDataCommand, so the view model reaches the list both through its constructor and
 * as the command argument.
 */
using Xamarin.Forms;

using m2000bt.View.MasterDetailConfiguration.Pages.HomePage.ListeCentrale;

using m2000bt.ViewModel.MasterDetailConfiguration.Pages.HomePage;

using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.UILib.Control;

using m2000bt.Model;





namespace m2000bt.View.MasterDetailConfiguration.Pages.HomePage
{
    public class HomeListCentraleVw : ContentView
    {
        public HomeListCentraleVw()
        {
            var lstCentral = new CentralListVw();
            var vmCtrlList = new HomeListCentraleVwMdl(Navigation, lstCentral);

            lstCentral.ItemTapped += vmCtrlList.Handle_ItemTapped;
            lstCentral.ItemSelected += vmCtrlList.Handle_ItemSelected;

            Grid gMainGrid = new Grid
            {
                RowSpacing = 0.0,
                Padding = 0.0,
                BackgroundColor = Color.FromHex("#204474")
            };
            // Rows share the height 7 : 3, giving the list 70% and the reload area 30%.
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(7, GridUnitType.Star) });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
            gMainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            StackLayout slListView = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Padding = 0.0
            };

            slListView.Children.Add(lstCentral);

            StackLayout slRefresh = new StackLayout
            {
                Padding = new Thickness(20.0, 15.0, 20.0, 10.0)
            };

            MyButtonGray btnReload = new MyButtonGray
            {
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_Question18,
                BackgroundColor = Color.DarkGray,
                TextColor = Color.FromHex("#204474")
            };
            // IsEnabled is bound separately from the command, and Xamarin.Forms also disables a
            // button whose command reports it cannot execute, so both must allow it for the button
            // to respond.
            btnReload.SetBinding(Button.CommandProperty, "RefreshListDataCommand");
            btnReload.SetBinding(Button.IsEnabledProperty, "IsReloadButtonEnable");
            // SetValue fixes the parameter to the list object itself instead of binding it, so it
            // does not follow changes to the binding context.
            btnReload.SetValue(Button.CommandParameterProperty, lstCentral);

            Label lblExitInformation = new Label
            {
                WidthRequest = App.ScreenWidth80percent,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = FicLangue.S_Question90,
                BackgroundColor = Color.FromHex("#204474"),
                TextColor = Color.Red,
                FontSize = 20
            };
            // Binding paths are case sensitive, so the view model must expose exitLabelVisible
            // with this exact lowercase spelling; otherwise the label keeps its default
            // visibility.
            lblExitInformation.SetBinding(Label.IsVisibleProperty, "exitLabelVisible");




            slRefresh.Children.Add(btnReload);
            slRefresh.Children.Add(lblExitInformation);
            // (D) afficher les composants
            gMainGrid.Children.Add(slListView, 0, 1, 0, 1);
            gMainGrid.Children.Add(slRefresh, 0, 1, 1, 2);


            Content = gMainGrid;
            // Set last, so that every binding above, including those on nested children, resolves
            // against the same view model that handles the list events.
            BindingContext = vmCtrlList;
        }
    }
}
