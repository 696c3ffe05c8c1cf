/*
 * Draws the title block at the top of the menu as a two-row grid. An 80-unit first row holds the
 * logo image in the left column. A 30-unit second row spans both columns and holds a right-aligned
 * label showing TitleText. Because TitleText is a bindable property, the menu page can bind it to
 * NomCentrale and the label follows each new value.
 */
using Xamarin.Forms;

namespace m2000bt.View.MasterDetailConfiguration
{
    public class MenuTitleVw : ContentView
    {
        public static readonly BindableProperty TitleTextProperty =
    BindableProperty.Create("TitleText", typeof(string), typeof(MenuTitleVw), default(string), BindingMode.TwoWay);

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        public MenuTitleVw()
        {
            Padding = new Thickness(5, 5, 2, 2);
            BackgroundColor = Color.FromHex("#204474");
            
            var root = new Grid()
            {
                Padding = new Thickness(0, 0, 5, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80, GridUnitType.Absolute) });
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
            // Star widths 3 and 1 split the width 3:1; for example, 300 units give 225 to the logo
            // column and 75 to the second.
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var linkLogo = new Image
            {
                Source = "logoZenvinix"
            };

            // The label's context is this view rather than the inherited one, so its TitleText
            // binding reads MenuTitleVw's own property.
            var labelTitle = new Label
            {
                BindingContext = this,
                TextColor = Color.FromHex("#806500"),
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.End,
            };

            labelTitle.SetBinding(Label.TextProperty, "TitleText");

            root.Children.Add(linkLogo, 0, 1, 0, 1);
            root.Children.Add(labelTitle, 0, 2, 1, 2);

            Content = root;

        }

    }
}
