/*
 * Shows a full-size message screen: a logo, a highlighted message bar and an OK button, stacked in
 * a three-row grid. The constructor passes its arguments straight to HomeMessageVwMdl, which
 * becomes the BindingContext. The displayed text comes from that view model's MessageActivBle
 * property, and the button runs its OKCommand, so the view model decides both what is said and
 * what OK does.
 */
using Xamarin.Forms;
using m2000bt.View.FormulaireCell;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.HomePage;

namespace m2000bt.View.MasterDetailConfiguration.Pages.HomePage
{
    public class HomeMessageVw : ContentView
    {
        public  HomeMessageVw(string Message1, int tempo)
        {
            // Both star rows weigh 0.3, so they split equally whatever height remains after
            // padding, row spacing and the 70-unit button row. For a 600-unit height: 600 − 25
            // padding − 4 spacing − 70 = 501, about 250 units each.
            Grid gridLayout = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 2,
                ColumnSpacing = 5,
                Padding = new Thickness(5, 10, 5, 15),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0.3, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(.3, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(70) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };


            // The logo goes in row 0 and is aligned to the bottom, so it sits just above the
            // message bar.
            gridLayout.Children.Add(

                new StackLayout
                {
                    Children =
                    {
                      
                        new Image
                        {
                           Aspect = Aspect.AspectFit,
                           Source = "logoZenvinixBleu.png"
                        }
                    },
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Padding = 20
                }, 0, 1, 0, 1);

            var messageLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                FontSize = 25,
                FontAttributes = FontAttributes.Bold
            };
            messageLabel.SetBinding(Label.TextProperty, "MessageActivBle");

            // The 0.8 opacity applies to the whole bar, including the label, so the white text
            // fades along with the orange background.
            gridLayout.Children.Add(new StackLayout
            {
                Children =
                        {
                            messageLabel
                        },
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.FromHex("#F33A00"),
                VerticalOptions = LayoutOptions.End,
                Opacity = 0.8
            }, 0, 1, 1, 2);

           
            var okButton = new Button
            {
                BackgroundColor = Color.DarkGray,
                Text = m2000bt.Model.FicLangue.S_OK,
                FontSize = 25,
                WidthRequest = 100
            };
            // Tapping OK runs the view model's OKCommand; the button has no Clicked handler of its
            // own.
            okButton.SetBinding(Button.CommandProperty, "OKCommand");

            gridLayout.Children.Add(okButton, 0, 1, 2, 3);

                gridLayout.SetBinding(Grid.IsFocusedProperty, "isFocus");
            Content = gridLayout;
            // This is set last, after every binding is declared. Message1 and tempo reach only the
            // view model and no control here.
            BindingContext = new HomeMessageVwMdl(Message1, tempo);
        }
        
    }
}
