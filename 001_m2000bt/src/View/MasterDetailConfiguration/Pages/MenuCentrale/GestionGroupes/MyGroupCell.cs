/*
 * Defines the cell used for each row of the grouped group list. It is a fixed 45-unit,
 * three-column grid showing a static name caption, the item's _nom and the item's _isGroupEnable
 * turned into text by BooleanToString. Because the list recycles cells, these bindings re-resolve
 * against whichever item the cell is currently showing.
 */
using m2000bt.Model;
using m2000bt.UILib.Control;
using Xamarin.Forms;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes
{
    public class MyGroupCell : ViewCell
    {




        public MyGroupCell()
        {
            // 45 matches the single absolute row below, so the cell and its grid have the same
            // height.
            this.Height = 45;

            Grid _layout = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                
                Padding = new Thickness(10, 0, 10, 0),
                RowSpacing = 0
            };
            _layout.RowDefinitions.Add(
              new RowDefinition { Height = new GridLength(45, GridUnitType.Absolute) });
            // Three columns: a fixed 50 for the caption, all remaining width for the name, and a
            // fixed 75 for the status text.
            _layout.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) });
            _layout.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            _layout.ColumnDefinitions.Add(
                  new ColumnDefinition { Width = new GridLength(75, GridUnitType.Absolute) });

            MyLabelAlignLeft _leftText = new MyLabelAlignLeft()
            {
                TextColor =Color.Gray,
                FontSize = 14,
                Text = FicLangue.NomString,
                    
            };

           

            MyLabelAlignLeft _nomLabel = new MyLabelAlignLeft()
            {
                TextColor = Color.FromHex("#204474"),
                FontSize = 16,
                Text = "vide"
            };
            // The initial text is replaced when this binding applies to the row's item.
            _nomLabel.SetBinding(Label.TextProperty, "_nom");

            MyLabelAlignLeft _enableText = new MyLabelAlignLeft()
            {
                TextColor = Color.Gray,
                FontSize = 14
            };
            // The boolean status is shown as text through the converter rather than as a switch.
            _enableText.SetBinding(Label.TextProperty, new Binding("_isGroupEnable", BindingMode.Default, new m2000bt.Model.Converters.BooleanToString()));

            _layout.Children.Add(_leftText, 0, 1, 0, 1);
            _layout.Children.Add(_nomLabel, 1, 2, 0, 1);
            _layout.Children.Add(_enableText, 2, 3, 0, 1);

            View = _layout;
        }

      


    }

}
