/*
 * Builds the time-range editing form. A two-row grid holds the range name and its on/off switch,
 * above a list of the entries in ListTranches, and all of it is bound by name to a
 * FormConfigPlageHoraireVwMdl. The view model receives this view's Navigation and the list's tap
 * and selection events, so it decides what happens when an entry is touched.
 */
using Xamarin.Forms;

using m2000bt.UILib.Renderer.SwitchType;
using m2000bt.View.FormulaireCell;
using m2000bt.ViewModel;
using m2000bt.ViewModel.FormulaireView;
using m2000bt.Model;
using m2000bt.Model.Constantes;
using m2000bt.Model.Converters;
using m2000bt.UILib.Control;

namespace m2000bt.View.FormulaireView
{
    public class FormConfigPlageHoraireVw : ContentView
    {
        public FormConfigPlageHoraireVwMdl _viewmodel;

        public FormConfigPlageHoraireVw()
        {
        	StackLayout _stacklay = new StackLayout {Spacing = 0};
			_stacklay.VerticalOptions = LayoutOptions.FillAndExpand;
			_stacklay.HorizontalOptions = LayoutOptions.FillAndExpand;
			_stacklay.BackgroundColor = Color.FromHex("#F6F9FD");
			
			Grid _gridPlageHoraire = new Grid{
    			VerticalOptions = LayoutOptions.FillAndExpand,
    			HorizontalOptions = LayoutOptions.FillAndExpand,
    			BackgroundColor = Color.FromHex("#F6F9FD"),
    			Padding = new Thickness(10, 0, 10, 0)
        	};
        	
        	_gridPlageHoraire.RowSpacing = 0;
			_gridPlageHoraire.ColumnSpacing = 0;
			
			_gridPlageHoraire.RowDefinitions.Add(new RowDefinition {Height = new GridLength(45, GridUnitType.Absolute) });
			_gridPlageHoraire.RowDefinitions.Add(new RowDefinition{Height = new GridLength(45, GridUnitType.Absolute) });
			// With 0.4* and 1* widths, the label column takes 0.4 / 1.4, about 29 %, of the width
			// left after the 10-unit side padding.
			_gridPlageHoraire.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(0.4, GridUnitType.Star)  });
			_gridPlageHoraire.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			Entry _entryNomPlgHrr = new Entry();
			_entryNomPlgHrr.SetBinding(Entry.TextProperty,"NomPlageHoraire");
			
			MyLabelAlignLeft _labelNomPlage = new MyLabelAlignLeft { Text = FicLangue.S_Nom };
			
			MySwitch _switchPlageEtat = new MySwitch { _textON =  FicLangue.S_Active, _textOFF= FicLangue.S_Desactive, HorizontalOptions= LayoutOptions.Center };
            _switchPlageEtat.SetBinding(Switch.IsToggledProperty, "IsPlageHoraireEnable"); 
			
		    MyLabelAlignLeft _labelActivePlg = new MyLabelAlignLeft { Text = FicLangue.S_PlageEtat };
	
			// The list has a fixed height of 1100 units rather than sizing to its items. Each row
			// is a MyPlageHoraireShowTabCell bound to one item of ListTranches.
			ListView _listviewPlageHoraire = new ListView
			{
				BackgroundColor = Color.White,
				HasUnevenRows = true,
				HeightRequest = 1100,
				ItemTemplate = new DataTemplate(typeof(MyPlageHoraireShowTabCell))
				
			};
			_listviewPlageHoraire.SetBinding(ListView.ItemsSourceProperty, "ListTranches");

			// Children.Add(view, left, right, top, bottom) uses exclusive end indexes, so 0, 1, 0,
			// 1 places the view in column 0, row 0.
			_gridPlageHoraire.Children.Add(_labelNomPlage, 	0, 1, 0, 1);
			_gridPlageHoraire.Children.Add(_entryNomPlgHrr, 1, 2, 0, 1);
			_gridPlageHoraire.Children.Add(_labelActivePlg, 0, 1, 1, 2);
			_gridPlageHoraire.Children.Add(_switchPlageEtat,1, 2, 1, 2);
			
			_stacklay.Children.Add(_gridPlageHoraire);
	
			_stacklay.Children.Add(_listviewPlageHoraire);
        	
        	// The view model is built before the event hookups below, which need its handlers, and
        	// before it becomes the BindingContext.
        	_viewmodel = new FormConfigPlageHoraireVwMdl(Navigation);
		        	
			_listviewPlageHoraire.ItemTapped += _viewmodel.Handle_ItemTapped;
			_listviewPlageHoraire.ItemSelected += _viewmodel.Handle_ItemSelected;
			
            this.BindingContext = _viewmodel;
            Content = _stacklay;
        }

		public void cleanUp()
		{
			// Only the field is cleared; the BindingContext and the two list event subscriptions
			// still hold the view model.
			this._viewmodel = null;
		}
    }
}
