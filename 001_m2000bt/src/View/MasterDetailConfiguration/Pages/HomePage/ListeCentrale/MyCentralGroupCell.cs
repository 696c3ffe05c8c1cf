/*
 * Group header for the central list: a 35-unit dark blue band with the group's Key in white text,
 * above a 4-unit darker strip that acts as a separator line.
 */
using Xamarin.Forms;
using m2000bt.Model.Data.ListeCentrale;

namespace m2000bt.View.MasterDetailConfiguration.Pages.HomePage.ListeCentrale
{
    public class MyCentralGroupCell : ViewCell
    {
       
        public MyCentralGroupCell()
        {
            // The grid has a single column, so its 3-star weight changes nothing and the column
            // always takes the full width.
            var _group = new Grid
            {
                BackgroundColor = Color.FromHex("#204474"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(35) },
                    new RowDefinition { Height = new GridLength(4) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(03, GridUnitType.Star) }
                }
            };

            
            var _groupLabel = new Label
            {
                      
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center

            };
            // Key is read from the group object the list gives the header, so each group needs a
            // Key property.
            _groupLabel.SetBinding(Label.TextProperty, "Key");

            var _grouptopline = new StackLayout
            {
                Padding = new Thickness(5,0, 0, 0),
                Spacing = 0,
                      
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                            
                  _groupLabel


                },

            };

            // Empty stack whose only job is to fill the 4-unit second row with its background
            // colour.
            var _groupBaLine = new StackLayout
            {
                BackgroundColor = Color.FromHex("#003C8E"),

                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

            };

            _group.Children.Add(_grouptopline, 0, 1, 0, 1);
            _group.Children.Add(_groupBaLine, 0, 1, 1, 2);

            View = _group;

          

            // Like the row cells, this is replaced by the group object when the list shows the
            // header.
            this.BindingContext = this;
        }


        

    }
}
