/*
 * Lays out one history entry as a 60-unit list cell with two rows of labels. Each label is bound
 * by name to a property of the entry. Date, relay number and event type go through converters; the
 * key number and reader channel are shown as the strings the entry exposes. The first row shows
 * date, key number, channel and relay; the second row shows the event type.
 */
using Xamarin.Forms;

using m2000bt.Model;
using m2000bt.Model.Converters;
using m2000bt.UILib.Control;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes
{
    public class MyHistoriqueCell : ViewCell
    {
    
        public MyHistoriqueCell()
        {
            // Fixed at 60 so it matches the two 30-unit rows below: 30 + 30 = 60.
            Height = 60;
            // Column weights 0.7, 1, 1 and 1 add up to 3.7 stars. The first column gets about 19%
            // of the width left after padding, and each other column about 27%.
            Grid gridBase = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Padding = new Thickness(10,0, 10, 0),
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } ,
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                }
            };

           // _numeroRelais, _date and _type each pass through a converter. _numeroIdStr and
           // _canalLecteurStr are bound directly.
           Label labelRelais = new MyLabelAlignLeft { FontSize = 14 };
           labelRelais.SetBinding ( Label.TextProperty , new Binding ("_numeroRelais" , converter : new RelaisHistoriqueToString () ));
           Label labelDate = new MyLabelAlignLeft { FontSize = 14 };
           labelDate.SetBinding(Label.TextProperty, new Binding("_date", converter: new HeureHistoriqueToString()));
           Label labelNumeroClef = new MyLabelAlignLeft { FontSize = 14 };
           labelNumeroClef.SetBinding(Label.TextProperty, "_numeroIdStr");
           Label label_canalId = new MyLabelAlignLeft { FontSize = 14 };
           label_canalId.SetBinding(Label.TextProperty, "_canalLecteurStr");
           Label label_type = new MyLabelAlignLeft { FontSize = 14 };
           label_type.SetBinding(Label.TextProperty, new Binding("_type", converter: new TypeEventToString()));

            // Row 0 runs date, key number, channel and relay, from column 0 to column 3.
            gridBase.Children.Add(labelDate, 0, 1, 0,1);
            gridBase.Children.Add(labelNumeroClef, 1, 2 , 0,1);
            gridBase.Children.Add(label_canalId, 2, 3 , 0, 1);
            gridBase.Children.Add(labelRelais, 3, 4 , 0, 1);
            // The event type spans columns 0 to 2 of row 1, leaving column 3 of that row empty.
            gridBase.Children.Add(label_type, 0, 3 , 1 , 2);

            View = gridBase;
        }
    }
}
