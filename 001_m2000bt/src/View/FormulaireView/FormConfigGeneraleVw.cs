/*
 * Builds a one-section settings form for the central unit's general configuration. The form holds
 * a name entry and three switch cells, and each one is bound by property name to a
 * FormConfigGeneraleVwMdl that the constructor creates last. Every binding is declared before the
 * view model becomes the BindingContext, so all of them resolve together once it is assigned.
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
	public class FormConfigGeneraleVw : ContentView
	{
		public FormConfigGeneraleVwMdl _viewmodel;

	    public FormConfigGeneraleVw()
		{
			TableView tabview_ConfigGeneral = new TableView
			{
				Intent = TableIntent.Form,
				BackgroundColor = Color.FromHex("#F6F9FD"),
				HasUnevenRows = true
			};

			TableRoot root = new TableRoot();
			tabview_ConfigGeneral.Root = root;

			TableSection _tabsec_ConfigGeneral = new TableSection(FicLangue.S_Question38);
			MyTabCell _EntryNomCentrale = new MyTabCell(new Entry() {TextColor=Color.FromHex("#204474")});
			_EntryNomCentrale.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_Question40);
			_EntryNomCentrale.EntreeFormulaire.SetBinding(Entry.TextProperty, "NomCentrale");
			// The entry's IsFocused property is also bound, to FocusTeste, alongside its text
			// binding to NomCentrale.
			_EntryNomCentrale.EntreeFormulaire.SetBinding(Entry.IsFocusedProperty, "FocusTeste");
			
			MyTabCell _pickerChoixMode = new MyTabCell(new Picker() { Title = "Mode Centrale", VerticalOptions = LayoutOptions.CenterAndExpand ,TextColor = Color.FromHex("#204474")});
			_pickerChoixMode.SetValue(MyTabCell.TitleTextProperty, FicLangue.S_Question42);
			_pickerChoixMode.EntreeFormulaire.SetBinding(Entry.IsEnabledProperty, "IsChoixModeEnable");
			_pickerChoixMode.EntreeFormulaire.SetBinding(Picker.SelectedItemProperty, "ModeCentrale");
			foreach (string mode in FicLangue.ModeCentraleString)
			{
				(_pickerChoixMode.EntreeFormulaire as Picker).Items.Add(mode);
			}
			
			// Each switch starts off, but the binding on the next line replaces On with the
			// view-model value as soon as the BindingContext is set.
			SwitchCell _cellSwitchePassBack = new SwitchCell { Text = FicLangue.S_Question64, On = false };
			_cellSwitchePassBack.SetBinding(SwitchCell.OnProperty, "SwitcheAntiPassBack");
			SwitchCell _cellSwitcheTelecomande = new SwitchCell { Text = FicLangue.S_Question65, On = false };
			_cellSwitcheTelecomande.SetBinding(SwitchCell.OnProperty, "SwitcheTelecomandeCrypto");
			SwitchCell _cellSwitcheHeurHiver = new SwitchCell { Text = FicLangue.S_Question69, On = false };
			_cellSwitcheHeurHiver.SetBinding(SwitchCell.OnProperty, "SwitcheHeureEte");
			
			_tabsec_ConfigGeneral.Add(_EntryNomCentrale);
			_tabsec_ConfigGeneral.Add(_cellSwitchePassBack);
			_tabsec_ConfigGeneral.Add(_cellSwitcheTelecomande);
			_tabsec_ConfigGeneral.Add(_cellSwitcheHeurHiver);

			root.Add(_tabsec_ConfigGeneral);
			// The height is computed as 46 units per cell plus 50 per section, so 4 cells in 1
			// section give 4 * 46 + 1 * 50 = 234. Cells or sections added later are not counted
			// unless this is recomputed.
			tabview_ConfigGeneral.HeightRequest = _tabsec_ConfigGeneral.Count * 46 + root.Count * 50;

			Content = tabview_ConfigGeneral;

			_viewmodel = new FormConfigGeneraleVwMdl();
			this.BindingContext = _viewmodel;
		}
		
		public void CleanUp()
		{
		}
	}
}
