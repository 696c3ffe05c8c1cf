/*
 * Defines a grouped-list header cell with the same layout as MyGroupGroupCell. A 35-unit label row
 * sits over a 4-unit darker strip. The difference is that the group's Key is bound straight to the
 * label with no converter. Rows add up to 35 + 4 = 39 units with no spacing between them.
 */
using Xamarin.Forms;

using m2000bt.Model;
using m2000bt.Model.Converters;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes
{
    public class MyGroupHistoriqueCell : ViewCell
    {
        public MyGroupHistoriqueCell()
        {
            // RowSpacing is 0, so the 4-unit strip touches the label row. The one star column
            // fills the cell width.
            Grid gridBase = new Grid
            {
                BackgroundColor = Color.FromHex("#204474"),
                VerticalOptions= LayoutOptions.FillAndExpand, 
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(35, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                }
            };

            // The 5-unit left padding and vertical centring place the label within the 35-unit
            // row.
            StackLayout labelRelais = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            Label labelGroupe = new Label
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
            };
            // Unlike MyGroupGroupCell, Key is bound without a converter.
            labelGroupe.SetBinding (Label.TextProperty, "Key");
            labelRelais.Children.Add(labelGroupe);
            
            StackLayout _stackNoir = new StackLayout
            {
                BackgroundColor = Color.FromHex("#003C8E"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Label stack goes in row 0 and the strip in row 1.
            gridBase.Children.Add(labelRelais, 0, 1, 0, 1);
           gridBase.Children.Add(_stackNoir , 0, 1, 1, 2); 

            View = gridBase;
        }
    }
}
