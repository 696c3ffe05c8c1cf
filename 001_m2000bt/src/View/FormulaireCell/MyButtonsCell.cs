/*
 * Places up to two caller-supplied views side by side in a single 70-unit row split into two equal
 * star columns, and uses that grid as a table cell. Either view may be null, which leaves its half
 * empty.
 */
using Xamarin.Forms;
using m2000bt.UILib;
using m2000bt.Model;
using m2000bt.UILib.Control;

namespace m2000bt.View.FormulaireCell
{
	class MyButtonsCell : ViewCell
    {
		public Xamarin.Forms.View EntreeFormulaire1;
		public Xamarin.Forms.View EntreeFormulaire2;

		public MyButtonsCell(Xamarin.Forms.View entry1, Xamarin.Forms.View entry2) : base()
		{
			this.EntreeFormulaire1 = entry1;
			this.EntreeFormulaire2 = entry2;

			var myControlGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = 0,
				HeightRequest = 70
			};

			myControlGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70, GridUnitType.Absolute) });
			myControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			myControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			if(EntreeFormulaire1 != null)
				myControlGrid.Children.Add(EntreeFormulaire1, 0, 1, 0, 1);

			if(EntreeFormulaire2 != null)
				myControlGrid.Children.Add(EntreeFormulaire2, 1, 2, 0, 1);

			// Copies the grid's requested 70 so the cell reports the same height as its content.
			this.Height = myControlGrid.HeightRequest;
			View = myControlGrid;
		}	
    }
}
