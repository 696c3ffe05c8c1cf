/*
 * Lays out a one-row form cell: a left label bound to TitleText and, on the right, whatever view
 * the caller passes in. That view is kept in the public EntreeFormulaire field so the owner can
 * reach it later.
 */
using m2000bt.UILib.Control;
using Xamarin.Forms;

namespace m2000bt.View.FormulaireCell
{
    public class MyTabCell : ViewCell
    {

        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(MyTabCell), default(string), BindingMode.TwoWay);
        Label _titleText;
        public Xamarin.Forms.View EntreeFormulaire;
        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        public MyTabCell(Xamarin.Forms.View entry)
        {
            var layout = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Padding = new Thickness(10, 2, 10, 2),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(42, GridUnitType.Absolute) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };


            // Binding to this cell makes the label follow later TitleText changes.
            _titleText = new MyLabelAlignLeft
            {
                FontSize = 15,
                BindingContext = this
            };

            _titleText.SetBinding(Label.TextProperty, nameof(TitleText));

            EntreeFormulaire = entry;

            layout.Children.Add(_titleText, 0, 1, 0, 1);
            layout.Children.Add(EntreeFormulaire, 1, 2, 0, 1);
            // Matches the single 42-unit grid row, so the cell's height equals that row's.
            Height = 42;

            View = layout;

        }
    }
}
