/*
 * Defines a list cell that shows one date across four labels in a single-row grid. Each label is
 * bound to a property of the cell's binding context: day name, day number, month name and year.
 * The whole layout is built in the constructor, so the bound object only needs to expose those
 * four property names.
 */
using Xamarin.Forms;
using m2000bt.UILib.Control;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires
{
    public class MyDateCell : ViewCell
    {
        public MyDateCell()
        {
            // The cell asks for 50 units while its only grid row is fixed at 45, leaving 5 units
            // of the grid's tinted background below the row.
            Height = 50;

            Grid myGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Padding = new Thickness(10, 0, 10, 0),
                RowSpacing = 0
            };
            myGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45, GridUnitType.Absolute) });
            // Four star columns of 1, 0.5, 1 and 1 share the width left after the 10-unit side
            // padding. On a 350-unit wide cell, 330 units divided by 3.5 give about 94 for the day
            // name, 47 for the day number and 94 each for month and year.
            myGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            //------------------COLONNE---------------------------------
            myGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            myGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            myGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            //------------------------------------------------------------
            MyLabelAlignLeft nomJour = new MyLabelAlignLeft { TextColor = Color.FromHex("#204474"), FontSize = 18 };
            // The binding path names a property on whatever object becomes the cell's binding
            // context; if that object has no such property, the label's text stays empty.
            nomJour.SetBinding(MyLabelAlignLeft.TextProperty, "_nomJour");

            MyLabelAlignLeft numeroJour = new MyLabelAlignLeft { TextColor = Color.FromHex("#204474"), FontSize = 18 };
            numeroJour.SetBinding(MyLabelAlignLeft.TextProperty, "_numeroJour");

            MyLabelAlignLeft nomMois = new MyLabelAlignLeft { TextColor = Color.FromHex("#204474"), FontSize = 18 };
            nomMois.SetBinding(MyLabelAlignLeft.TextProperty, "_nomMois");

            MyLabelAlignLeft annee = new MyLabelAlignLeft { TextColor = Color.FromHex("#204474"), FontSize = 18 };
            annee.SetBinding(MyLabelAlignLeft.TextProperty, "_annee");

            // Each Add takes left, right, top and bottom cell bounds, so every label spans exactly
            // one column of row 0, in the order day name, day number, month, year.
            myGrid.Children.Add(nomJour, 0, 1, 0, 1);
            myGrid.Children.Add(numeroJour, 1, 2, 0, 1);
            myGrid.Children.Add(nomMois, 2, 3, 0, 1);
            myGrid.Children.Add(annee, 3, 4, 0, 1);

            View = myGrid;
        }
    }
}
