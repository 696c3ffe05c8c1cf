/*
 * Builds the tappable group header drawn above a menu list. It is a fixed 41-unit grid whose rows
 * hold a thin top strip, the group name beside an arrow image, and two thin bottom strips. The
 * title arrives through the TitleText bindable property, whose change callback copies it into the
 * inner label. Each tap flips IsGroupEnable, which swaps the arrow image, and then executes
 * EnableMenusCommand, which MenuListVw supplies through the header template.
 */
using Xamarin.Forms;
namespace m2000bt.View.MasterDetailConfiguration
{
    public class MyMenuHeaderCell : StackLayout
    {
        /// <summary>
        /// Both controls are created in the constructor; IsGroupEnable and OnTitleTextChanged write
        /// to them, so they rely on construction having finished.
        /// </summary>
        Image iconUpDown;
        Label nomGroup;
        /// <summary>
        /// Backing field for IsGroupEnable; writing it directly changes the state without updating
        /// the arrow image.
        /// </summary>
        public bool _isGroupEnable;

        public static readonly BindableProperty EnableMenusCommandproperty = BindableProperty.Create(nameof(EnableMenusCommand), typeof(Command), typeof(MyMenuHeaderCell), default(Command), BindingMode.OneWay);
        public Command EnableMenusCommand
        {
            get { return (Command)GetValue(EnableMenusCommandproperty); }
            set { SetValue(EnableMenusCommandproperty, value); }
        }

        /// <summary>
        /// Observed by OnTitleTextChanged, which is the only place that puts the title into the
        /// visible label.
        /// </summary>
        public static readonly BindableProperty TitleTextproperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(MyMenuHeaderCell), propertyChanged: OnTitleTextChanged, defaultBindingMode: BindingMode.TwoWay);
        public string TitleText
        {
            get { return (string)GetValue(TitleTextproperty); }
            set { SetValue(TitleTextproperty, value); }
        }

        public bool IsGroupEnable
        {
            get { return _isGroupEnable; }
            set
            {
                _isGroupEnable = value;
                // True shows the up arrow and false the down arrow; the constructor starts with
                // the down arrow, matching the initial false.
                if (value)
                {
                    iconUpDown.Source = "ic_arrow_up_orrange";
                    return;
                }
                iconUpDown.Source = "ic_arrow_down_orrange";
            }
        }

        private static void OnTitleTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
                MyMenuHeaderCell cell = bindable as MyMenuHeaderCell;
                // A null or non-string value leaves the label with null text because of the as
                // cast.
                cell.nomGroup.SetValue(Label.TextProperty, newValue as string);
        }


        public MyMenuHeaderCell()
        {

            Spacing = 0;

            Padding = 0;


            HorizontalOptions = LayoutOptions.CenterAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            // 41 is the sum of the grid's row heights below: 1 + 36 + 3 + 1.
            HeightRequest = 41;
            var rootGroup = new Grid
            {
                BackgroundColor = Color.FromHex("#204474"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                //设置row间距
                RowSpacing = 0
            };
            // Row 0 gets no child, so only the grid background fills that one-unit strip.
            rootGroup.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });
            rootGroup.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36, GridUnitType.Absolute) });
            rootGroup.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Absolute) });
            rootGroup.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });
            // Columns split 3:1, so the name takes three quarters of the width and the arrow the
            // last quarter.
            rootGroup.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            rootGroup.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


            //add gesture for headerCell
            var tap1 = new TapGestureRecognizer();
            tap1.NumberOfTapsRequired = 1;
            // The arrow is toggled first, and then the command runs with a null parameter.
            tap1.Tapped += (s, e) =>
            {
                //change header status;
               
                if (IsGroupEnable)
                {
                    IsGroupEnable = false;
                }
                else
                {
                    IsGroupEnable = true;
                }

                //deliever command   
                EnableMenusCommand.Execute(null);
            };
            rootGroup.GestureRecognizers.Add(tap1);


            StackLayout navigateLayout = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            nomGroup = new Label
            {
                TextColor = Color.FromHex("#F6F9FD"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
            };

            navigateLayout.Children.Add(nomGroup);

            iconUpDown = new Image
            {
                Source = "ic_arrow_down_orrange",
                Scale = 0.5
            };
            

            var topLine = new StackLayout
            {
                BackgroundColor = Color.FromHex("#803100"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            var bottomShadow = new StackLayout
            {
                BackgroundColor = Color.FromHex("#003C8E"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            var shadow = new StackLayout
            {
                BackgroundColor = Color.FromHex("#803100"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Children are placed by left, right, top and bottom: the name is in column 0 and the
            // arrow in column 1 of row 1, while the two strips span both columns in rows 2 and 3.
            rootGroup.Children.Add(navigateLayout, 0, 1, 1, 2);
            rootGroup.Children.Add(iconUpDown, 1, 2, 1, 2);
            rootGroup.Children.Add(bottomShadow, 0, 2, 2, 3);
            rootGroup.Children.Add(shadow, 0, 2, 3, 4);
            Children.Add(rootGroup);
            // Set after the children are added, so they inherit this cell as their context instead
            // of the list's view model.
            BindingContext = this;
        }
    }
}
