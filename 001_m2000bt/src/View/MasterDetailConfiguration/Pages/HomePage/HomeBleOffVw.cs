/*
 * Builds a white screen with a logo in the upper area and a warning banner below it, as a reusable
 * view rather than a page. The banner text comes from the MessageActivBle property of a
 * HomeBleOffVwMdl that the constructor creates itself, so the view needs no binding context from
 * its host.
 */
using Xamarin.Forms;

using m2000bt.ViewModel.MasterDetailConfiguration.Pages.HomePage;

namespace m2000bt.View.MasterDetailConfiguration.Pages.HomePage
{
    public class HomeBleOffVw : ContentView
    {
        public HomeBleOffVw()
        {
            Grid gMainGrid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0
            };

            // Star rows split the height 1 : 0.5 : 0.8, so out of 2.3 shares the logo row gets
            // about 43%, the banner row about 22% and the last row about 35%; that last row gets
            // no child and stays as bottom space.
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5, GridUnitType.Star) });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.8, GridUnitType.Star) });
            gMainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Image imgLogo = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = "logoZenvinixBleu.png"
            };

            // Anchoring the stack to End, with 20 units of padding, pushes the logo to the bottom
            // of its row, next to the banner.
            StackLayout slDisplayLogo = new StackLayout()
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = 20.0
            };

            slDisplayLogo.Children.Add(imgLogo);

            gMainGrid.Children.Add(slDisplayLogo, 0, 2, 0, 1);

            Label lblDisplayWarning = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                FontSize = 25,
                FontAttributes = FontAttributes.Bold
            };
            // The binding is declared before any BindingContext exists; it resolves once the view
            // model is assigned at the end of the constructor.
            lblDisplayWarning.SetBinding(Label.TextProperty, "MessageActivBle");

            StackLayout slDisplayWarning = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.FromHex("#F33A00"),
                VerticalOptions = LayoutOptions.End,
                Opacity = 0.8
            };
            slDisplayWarning.Children.Add(lblDisplayWarning);

            gMainGrid.Children.Add(slDisplayWarning, 0, 2, 1, 2);

            Content = gMainGrid;
            BindingContext = new HomeBleOffVwMdl();
        }
    }
}
