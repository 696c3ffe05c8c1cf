/*
 * Builds a table cell for one time slot: a title label on the left and start and end time pickers
 * to its right, with an optional enable switch. With the switch, the grid gets a second 40-unit
 * row. The switch then spans both picker columns of the first row and the pickers move to the
 * second row. Without it, everything sits in one 60-unit row. The title comes from the bindable
 * TitleText property through its change callback.
 */
using Xamarin.Forms;
using System.ComponentModel;
using m2000bt.UILib;
using m2000bt.Model;
using m2000bt.UILib.Renderer.SwitchType;

namespace m2000bt.View.GestionCentrale.plagehoraire
{
    class MyPlageHoraireTrancheCell : ViewCell, INotifyPropertyChanged
    {
		public static readonly BindableProperty TitleProperty = BindableProperty.Create("TitleText", typeof(string), typeof(MyPlageHoraireTrancheCell), default(string), propertyChanged: OnTitleTextChanged);

		#region TITRE

		Label _titleText;
		public string TitleText
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}
		/// <summary>
		/// Copies the new title into the label created by the constructor; a value that is not a
		/// string becomes null through the as cast.
		/// </summary>
		public static void OnTitleTextChanged(BindableObject bindable, object oldValue, object newValue)
		{
			(bindable as MyPlageHoraireTrancheCell)._titleText.SetValue(Label.TextProperty, newValue as string);
		}
        #endregion

		public TimePicker _timePickerDebut;
		public TimePicker _timePickerFin;
        public MySwitch _enableTrancheSwitch;

        public Grid _layout;
        
        public MyPlageHoraireTrancheCell(bool AvecSwitch) : base()
        {
			_layout = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#F6F9FD"),
				Padding = new Thickness(5, 0, 5, 0)
			};

			_layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) });

			_layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			// Star widths 1 : 0.9 : 0.9 give the title about 36% of the width and each picker
			// about 32%.
			_layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.9, GridUnitType.Star) });
			_layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.9, GridUnitType.Star) });


			if (AvecSwitch)
				_layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) });


			_titleText = new Label()
			{
				TextColor = Color.FromHex("#204474"),
				FontSize = 15,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start
			};

		        
			_enableTrancheSwitch = new MySwitch();
			// The switch is created and labelled even when AvecSwitch is false; it is then simply
			// not added to the grid.
			_enableTrancheSwitch.setTextsSwitch("Enable", "Disable");

			_timePickerDebut = new TimePicker();
			_timePickerFin = new TimePicker();
				        
			_layout.Children.Add(_titleText, 0, 1, 0, 1);

			if (AvecSwitch)
			{
				// The column span 1 to 3 stretches the switch across both picker columns of row 0.
				_layout.Children.Add(_enableTrancheSwitch, 1, 3, 0, 1);
				_layout.Children.Add(_timePickerDebut, 1, 2, 1, 2);
				_layout.Children.Add(_timePickerFin, 2, 3, 1, 2);
			}
			else
			{
				// Without the switch the pickers share row 0 with the title, so the layout has a
				// single row.
				_layout.Children.Add(_timePickerDebut, 1, 2, 0, 1);
				_layout.Children.Add(_timePickerFin, 2, 3, 0, 1);
			}

			View = _layout;
        }
    }
}
