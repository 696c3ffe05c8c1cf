using Xamarin.Forms;
using m2000bt.Model.Data.ListeCentrale;

namespace m2000bt.View.MasterDetailConfiguration.Pages.HomePage.ListeCentrale
{
    public class MyCentralGroupCell : ViewCell
    {
       
        public MyCentralGroupCell()
        {
            var _god = new Grid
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

            
            var _godLabel = new Label
            {
                      
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center

            };
            _godLabel.SetBinding(Label.TextProperty, "Key");

            var _godtopline = new StackLayout
            {
                Padding = new Thickness(5,0, 0, 0),
                Spacing = 0,
                      
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                            
                  _godLabel


                },

            };

            var _godBaLine = new StackLayout
            {
                BackgroundColor = Color.FromHex("#003C8E"),

                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

            };

            _god.Children.Add(_godtopline, 0, 1, 0, 1);
            _god.Children.Add(_godBaLine, 0, 1, 1, 2);

            View = _god;

          

            this.BindingContext = this;
        }


        

    }
}
