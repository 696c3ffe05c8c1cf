/*
 * Displays one read-only timetable row inside a Xamarin.Forms list: a title plus four periods, T1
 * to T4, each with a start and an end value. The constructor builds a bordered 3-row by 5-column
 * grid of labels and binds them by property name to whatever object becomes the cell's
 * BindingContext. That object must expose TitreCell, DebutT1 to DebutT4 and FinT1 to FinT4, or the
 * matching labels stay empty. Nothing is editable, so values flow only from the bound object to
 * the screen.
 */
using m2000bt.Model;
using m2000bt.UILib.Control;
using m2000bt.ViewModel;
using System.Collections.Generic;
using Xamarin.Forms;

namespace m2000bt.View.FormulaireCell
{
    /// <summary>
    /// Each instance is created once per displayed item and reused through binding, so all per-item
    /// data comes from bindings, not from constructor arguments.
    /// </summary>
    public class MyPlageHoraireShowTabCell : ViewCell
    {

        public MyPlageHoraireShowTabCell()
        {
            StackLayout Stack = new StackLayout();
            #region Grid info
            // The black background shows through the 1-unit padding and the 1-unit row spacing as
            // horizontal border lines; ColumnSpacing is 0, so no vertical lines separate the
            // columns. With a height of 110, removing 2 for padding and 2 for two row gaps leaves
            // 106, split 66:33:33, which gives rows of about 53, 26.5 and 26.5.
            Grid gridInfo = new Grid
            {
                Padding = new Thickness(1,1,1,1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.Black,
                HeightRequest = 110,
                RowSpacing = 1,
                ColumnSpacing = 0,
                RowDefinitions = //ici on definit les lignes
                {
                    new RowDefinition {Height =new GridLength(66,GridUnitType.Star) },
                    new RowDefinition {Height =new GridLength(33,GridUnitType.Star)},
                    new RowDefinition {Height =new GridLength(33,GridUnitType.Star)}
                 },
                ColumnDefinitions = //ici on definit les column
                {
                    new ColumnDefinition {Width =new GridLength(1,GridUnitType.Star) },
                    new ColumnDefinition {Width =new GridLength(1,GridUnitType.Star)},
                    new ColumnDefinition {Width =new GridLength(1,GridUnitType.Star)},
                    new ColumnDefinition {Width =new GridLength(1,GridUnitType.Star)},
                    new ColumnDefinition {Width =new GridLength(1,GridUnitType.Star)}
                }

            };
            // Gives the cell the same height as the grid so the list reserves 110 units for this
            // row.
            base.Height = gridInfo.HeightRequest;
            #region info
            var titre = new MyLabelAlignCenter { BackgroundColor = Color.FromHex("#006DB9"), VerticalTextAlignment = TextAlignment.Center , TextColor = Color.White ,FontSize=12};
            // Path-based binding resolves against the cell's BindingContext, so the title updates
            // whenever the list assigns a new item.
            titre.SetBinding(Label.TextProperty, "TitreCell");

            // Fixed localized captions for rows 1 and 2 of the first column, labelling the start
            // and end rows.
            var lbH = new MyLabelAlignCenter { Text = FicLangue.S_Question43, VerticalTextAlignment = TextAlignment.Center, BackgroundColor = Color.FromHex("#F6F9FD"), FontSize = 12 };
            var lbL = new MyLabelAlignCenter { Text = FicLangue.S_Question44, VerticalTextAlignment = TextAlignment.Center,  BackgroundColor = Color.FromHex("#F6F9FD"), FontSize = 12 };

            // Header for the first period column; T2 to T4 below repeat the same pattern with
            // their own bound properties.
            var lbT1 = new MyLabelAlignCenter { Text = "T1",  BackgroundColor = Color.FromHex("#006DB9"), TextColor = Color.White ,VerticalTextAlignment = TextAlignment.End, FontSize = 16 };
            var entryHT1 = new MyLabelAlignCenter {  BackgroundColor = Color.FromHex("#F6F9FD"), VerticalTextAlignment = TextAlignment.End, FontSize = 18 };
            // Row 1 of each period column shows the Debut value and row 2 shows the Fin value.
            entryHT1.SetBinding(Label.TextProperty, "DebutT1");
            var entryLT1 = new MyLabelAlignCenter { BackgroundColor = Color.FromHex("#F6F9FD"), VerticalTextAlignment = TextAlignment.End , FontSize = 18 };
            entryLT1.SetBinding(Label.TextProperty, "FinT1");

            var lbT2 = new MyLabelAlignCenter { Text = "T2", BackgroundColor = Color.FromHex("#006DB9"), TextColor = Color.White , VerticalTextAlignment = TextAlignment.End, FontSize = 16 };
            var entryHT2 = new MyLabelAlignCenter {BackgroundColor = Color.FromHex("#F6F9FD"), VerticalTextAlignment = TextAlignment.End, FontSize = 18 };
            entryHT2.SetBinding(Label.TextProperty, "DebutT2");
            var entryLT2 = new MyLabelAlignCenter {BackgroundColor = Color.FromHex("#F6F9FD"), VerticalTextAlignment = TextAlignment.End, FontSize = 18 };
            entryLT2.SetBinding(Label.TextProperty, "FinT2");

            var lbT3 = new MyLabelAlignCenter { Text = "T3", BackgroundColor = Color.FromHex("#006DB9"), TextColor = Color.White, VerticalTextAlignment = TextAlignment.End , FontSize = 16 };
            var entryHT3 = new MyLabelAlignCenter { BackgroundColor = Color.FromHex("#F6F9FD"), VerticalTextAlignment = TextAlignment.End , FontSize = 18 };
            entryHT3.SetBinding(Label.TextProperty, "DebutT3");
            var entryLT3 = new MyLabelAlignCenter { BackgroundColor = Color.FromHex("#F6F9FD"), VerticalTextAlignment = TextAlignment.End, FontSize = 18

            };
            entryLT3.SetBinding(Label.TextProperty, "FinT3");

            var lbT4 = new MyLabelAlignCenter { Text = "T4", BackgroundColor = Color.FromHex("#006DB9"), TextColor = Color.White , VerticalTextAlignment = TextAlignment.End, FontSize = 16 };
            var entryHT4 = new MyLabelAlignCenter {  BackgroundColor = Color.FromHex("#F6F9FD"), VerticalTextAlignment = TextAlignment.End, FontSize = 18 };
            entryHT4.SetBinding(Label.TextProperty, "DebutT4");
            var entryLT4 = new MyLabelAlignCenter {  BackgroundColor = Color.FromHex("#F6F9FD"), VerticalTextAlignment = TextAlignment.End, FontSize = 18 };
            entryLT4.SetBinding(Label.TextProperty, "FinT4");
            #endregion
     
            // Arguments are left, right, top, bottom, with right and bottom exclusive, so (0, 1,
            // 0, 1) places one child in column 0, row 0.
            gridInfo.Children.Add(titre, 0, 1, 0, 1);
            gridInfo.Children.Add(lbH, 0, 1, 1, 2);
            gridInfo.Children.Add(lbL, 0, 1, 2, 3);

            // Columns 1 to 4 each hold a header, a start value and an end value, for periods T1 to
            // T4 in order.
            gridInfo.Children.Add(lbT1, 1, 2, 0, 1);
            gridInfo.Children.Add(entryHT1, 1, 2, 1, 2);

            gridInfo.Children.Add(entryLT1, 1, 2, 2, 3);
            gridInfo.Children.Add(lbT2, 2, 3, 0, 1);
            gridInfo.Children.Add(entryHT2, 2, 3, 1, 2);
            gridInfo.Children.Add(entryLT2, 2, 3, 2, 3);
            gridInfo.Children.Add(lbT3, 3, 4, 0, 1);
            gridInfo.Children.Add(entryHT3, 3, 4, 1, 2);
            gridInfo.Children.Add(entryLT3, 3, 4, 2, 3);
            gridInfo.Children.Add(lbT4, 4, 5, 0, 1);
            gridInfo.Children.Add(entryHT4, 4, 5, 1, 2);
            gridInfo.Children.Add(entryLT4, 4, 5, 2, 3);

            #endregion
    
            // The grid itself becomes the cell's content, so the stack created at the start never
            // appears on screen.
            View = gridInfo;
        }


    }

}
