/*
 * Builds a 40-unit table cell with a caller-supplied view centred between two labels. The labels'
 * texts come from the bindable PreText and PostText properties. Each change callback writes the
 * new value into a label that the constructor creates, so the labels always exist once the cell
 * can be bound.
 */
using Xamarin.Forms;
using m2000bt.UILib;
using m2000bt.Model;
using m2000bt.UILib.Control;

namespace m2000bt.View.FormulaireCell
{
	public class MyCellSwitch : ViewCell
	{
		public static readonly BindableProperty PreTextProperty = BindableProperty.Create("PreText", typeof(string), typeof(MyCellSwitch), default(string), propertyChanged: PreTextChanged);
		public static readonly BindableProperty PostTextProperty = BindableProperty.Create("PostText", typeof(string), typeof(MyCellSwitch), default(string), propertyChanged: PostTextChanged);

		public Xamarin.Forms.View EntreeFormulaire;

		public Label _preLabel;
		public Label _postLabel;

		#region PRE LABEL
		public string PreText
		{
			get { return (string)GetValue(PreTextProperty); }
			set { SetValue(PreTextProperty, value); }
		}
		/// <summary>
		/// Runs whenever PreText changes. It casts the bindable back to this cell and copies the
		/// new string into the left label; a value that is not a string becomes null through the as
		/// cast.
		/// </summary>
		private static void PreTextChanged(BindableObject bindable, object oldValue, object newValue)
		{
			(bindable as MyCellSwitch)._preLabel.SetValue(Label.TextProperty, newValue as string);
		}
		#endregion

		#region POST LABEL
		public string PostText
		{
			get { return (string)GetValue(PostTextProperty); }
			set { SetValue(PostTextProperty, value); }
		}
		/// <summary>
		/// Mirrors PreTextChanged for the right-hand label.
		/// </summary>
		private static void PostTextChanged(BindableObject bindable, object oldValue, object newValue)
		{
			(bindable as MyCellSwitch)._postLabel.SetValue(Label.TextProperty, newValue as string);
		}
		#endregion

		public MyCellSwitch(Xamarin.Forms.View entry) : base()
		{
			EntreeFormulaire = entry;

			var myControlGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#F6F9FD"),
				Padding = 0,
				HeightRequest = 40
			};

			myControlGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) });
			myControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			// Columns split the width 1 : 0.3 : 1, so a 230-unit row gives 100 to each label and
			// the middle 30 to the entry.
			myControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
			myControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			_preLabel = new MyLabelAlignCenter()
			{
				TextColor = Color.DimGray,
				FontSize = 15,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center
			};

			_postLabel = new MyLabelAlignCenter()
			{
				TextColor = Color.DimGray,
				FontSize = 15,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center
			};

			// Column indexes 0, 1 and 2 place the pre-label, the entry and the post-label from
			// left to right, all in row 0.
			myControlGrid.Children.Add(_preLabel, 0, 1, 0, 1);
			myControlGrid.Children.Add(EntreeFormulaire, 1, 2, 0, 1);
			myControlGrid.Children.Add(_postLabel, 2, 3, 0, 1);

			this.Height = myControlGrid.HeightRequest;
			View = myControlGrid;
		}	
    }
}
