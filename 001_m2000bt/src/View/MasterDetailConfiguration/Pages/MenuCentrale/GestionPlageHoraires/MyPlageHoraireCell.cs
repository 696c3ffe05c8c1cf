/*
 * Builds a two-column list cell that pairs a fixed caption with a name bound from the cell's
 * binding context, on a 50-unit cell with one 45-unit row and a tinted background.
 */
using Xamarin.Forms;
using m2000bt.UILib.Control;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires
{
    public class MyPlageHoraireCell : ViewCell
    {
        public MyPlageHoraireCell()
        {
            Height = 50;

            Grid myGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Padding = new Thickness(10,0,10,0),
                RowSpacing = 0
            };
            myGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45, GridUnitType.Absolute) });
            // Star widths of 0.4 and 1 give the caption 0.4/1.4 of the width inside the 10-unit
            // side padding, about 29%, and give the bound name the rest.
            myGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) });
            myGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


            // The caption is read from FicLangue.NomString once, when the cell is built, and is
            // not bound, so a later change to that value does not reach cells that already exist.
            Label l1 = new MyLabelAlignLeft() { TextColor=Color.Gray, FontSize=14, Text = Model.FicLangue.NomString};
            Label l2 = new MyLabelAlignLeft { TextColor = Color.FromHex("#204474"), FontSize = 18 };
            // Only this label depends on the binding context, through its _nom property.
            l2.SetBinding(MyLabelAlignLeft.TextProperty, "_nom");

            myGrid.Children.Add(l1, 0, 1, 0, 1);
            myGrid.Children.Add(l2, 1, 2, 0, 1);

            View = myGrid;
        }
    }
}
