/*
 * Builds a page for editing one day's schedule as up to four time slices, each with a start and an
 * end time picker. A header grid holds a bound title and two fixed column captions. Four slice
 * cells are stacked below it. The second, third and fourth slices each have a switch that shows or
 * hides their pickers. All controls are bound by property name and resolve against the view model,
 * which is created last from the page's navigation and the passed-in day and set as the page's
 * binding context.
 */
using Xamarin.Forms;
using m2000bt.UILib.Control;
using m2000bt.ViewModel.FormulaireView;

using m2000bt.ViewModel;

using m2000bt.Model;
using m2000bt.ViewModel.FormulaireCell;
using m2000bt.View.GestionCentrale.plagehoraire;

namespace m2000bt.View.FormulaireView
{
	public class FormConfigTranchesHoraireVw : ContentPage
	{
		/// <summary>
		/// The jourHoraire argument is not read here; it is only handed to the view model at the
		/// end of the constructor.
		/// </summary>
		public FormConfigTranchesHoraireVw(MyPlageHoraireShowTabVwMdl jourHoraire)
		{
			StackLayout vertical = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,

				BackgroundColor = Color.FromHex("#F6F9FD"),
			};

			Grid table = new Grid()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#F6F9FD"),
				Padding = new Thickness(5, 0, 5, 0),

			};

			// A single fixed 60-unit row holds the header; the three cells added later all sit in
			// row 0.
			table.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) });


			// The star widths 1, 0.9 and 0.9 sum to 2.8, so the title column gets about 36% of the
			// width and the start and end columns about 32% each, which keeps the captions roughly
			// above the pickers of the slice rows.
			table.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
			table.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.9, GridUnitType.Star) });
			table.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.9, GridUnitType.Star) });

			MyLabelAlignCenter labelDebut = new MyLabelAlignCenter() { Text = FicLangue.S_Question43,FontSize = 16, HorizontalTextAlignment = TextAlignment.Start};
			MyLabelAlignCenter labelFin = new MyLabelAlignCenter() { Text =FicLangue.S_Question44, FontSize = 16,HorizontalTextAlignment = TextAlignment.Start };


			MyLabelAlignCenter labelTitre = new MyLabelAlignCenter()
			{
				FontSize = 18,
				FontAttributes = FontAttributes.Bold,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center

			};
			// The title text comes from the view model's TitreCell property rather than from a
			// resource string like the other two captions.
			labelTitre.SetBinding(Label.TextProperty, "TitreCell");
			// With the font size of 18 set above this gives 54, which fits inside the 60-unit
			// header row.
			labelTitre.HeightRequest =  3 * labelTitre.FontSize;


			// The first slice gets no IsVisible or switch binding, so its pickers stay visible
			// regardless of any enable flag.
			MyPlageHoraireTrancheCell MyPlageHoraireTrancheCell_T1 = new MyPlageHoraireTrancheCell(false);
			MyPlageHoraireTrancheCell_T1.SetValue(MyPlageHoraireTrancheCell.TitleProperty, FicLangue.S_Question45);
			MyPlageHoraireTrancheCell_T1._timePickerDebut.SetBinding(TimePicker.TimeProperty, "DebutT1");
			MyPlageHoraireTrancheCell_T1._timePickerFin.SetBinding(TimePicker.TimeProperty, "FinT1");

			MyPlageHoraireTrancheCell MyPlageHoraireTrancheCell_T2 = new MyPlageHoraireTrancheCell(true);
			MyPlageHoraireTrancheCell_T2.SetValue(MyPlageHoraireTrancheCell.TitleProperty, FicLangue.S_Question46);
			MyPlageHoraireTrancheCell_T2._timePickerDebut.SetBinding(TimePicker.TimeProperty, "DebutT2");
			// The same IsTranche2Enable property drives both pickers' visibility and the switch
			// below, so toggling the switch writes the flag back and shows or hides the slice's
			// pickers.
			MyPlageHoraireTrancheCell_T2._timePickerDebut.SetBinding(IsVisibleProperty, "IsTranche2Enable");

			MyPlageHoraireTrancheCell_T2._timePickerFin.SetBinding(TimePicker.TimeProperty, "FinT2");
			MyPlageHoraireTrancheCell_T2._timePickerFin.SetBinding(IsVisibleProperty, "IsTranche2Enable");

			MyPlageHoraireTrancheCell_T2._enableTrancheSwitch.SetBinding(Switch.IsToggledProperty, "IsTranche2Enable");


			MyPlageHoraireTrancheCell MyPlageHoraireTrancheCell_T3 = new MyPlageHoraireTrancheCell(true);
			MyPlageHoraireTrancheCell_T3.SetValue(MyPlageHoraireTrancheCell.TitleProperty, FicLangue.S_Question47);
			MyPlageHoraireTrancheCell_T3._timePickerDebut.SetBinding(TimePicker.TimeProperty, "DebutT3");
			MyPlageHoraireTrancheCell_T3._timePickerDebut.SetBinding(IsVisibleProperty, "IsTranche3Enable");
			MyPlageHoraireTrancheCell_T3._timePickerFin.SetBinding(TimePicker.TimeProperty, "FinT3");
			MyPlageHoraireTrancheCell_T3._timePickerFin.SetBinding(IsVisibleProperty, "IsTranche3Enable");

			MyPlageHoraireTrancheCell_T3._enableTrancheSwitch.SetBinding(Switch.IsToggledProperty, "IsTranche3Enable");


			MyPlageHoraireTrancheCell MyPlageHoraireTrancheCell_T4 = new MyPlageHoraireTrancheCell(true);
			MyPlageHoraireTrancheCell_T4.SetValue(MyPlageHoraireTrancheCell.TitleProperty, FicLangue.S_Question48);
			MyPlageHoraireTrancheCell_T4._timePickerDebut.SetBinding(TimePicker.TimeProperty, "DebutT4");
			MyPlageHoraireTrancheCell_T4._timePickerDebut.SetBinding(IsVisibleProperty, "IsTranche4Enable");
			MyPlageHoraireTrancheCell_T4._timePickerFin.SetBinding(TimePicker.TimeProperty, "FinT4");
			MyPlageHoraireTrancheCell_T4._timePickerFin.SetBinding(IsVisibleProperty, "IsTranche4Enable");

			MyPlageHoraireTrancheCell_T4._enableTrancheSwitch.SetBinding(Switch.IsToggledProperty, "IsTranche4Enable");



			// Each Add call takes left, right, top and bottom, so the title spans column 0, the
			// start caption column 1 and the end caption column 2, all in row 0.
			table.Children.Add(labelTitre, 0, 1, 0, 1);
			table.Children.Add(labelDebut, 1, 2, 0, 1);
			table.Children.Add(labelFin, 2, 3, 0, 1);

			// Children are stacked in order, so the header grid must come first for its captions
			// to sit above the slice rows, followed by slices 1 to 4.
			vertical.Children.Add(table);
			vertical.Children.Add(MyPlageHoraireTrancheCell_T1.View);

			vertical.Children.Add(MyPlageHoraireTrancheCell_T2.View);


			vertical.Children.Add(MyPlageHoraireTrancheCell_T3.View);


			vertical.Children.Add(MyPlageHoraireTrancheCell_T4.View);

			Content = vertical;

			FormConfigTranchesHoraireVwMdl viewmodel = new FormConfigTranchesHoraireVwMdl(this.Navigation, jourHoraire);

			// Assigning the context after all bindings are declared makes every path above,
			// including those inside the slice views, resolve against this view model.
			BindingContext = viewmodel;
		}
	}
}
