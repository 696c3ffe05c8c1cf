/*
 * Builds a form view with a login entry, a password entry and a switch, all bound by name to a
 * view model created in the constructor. The switch and the password entry share the
 * ViewMotdePasseValid property. Flipping the switch writes that value, which then sets whether the
 * password is masked.
 */
using Xamarin.Forms;
using m2000bt.UILib.Control;
using m2000bt.ViewModel.FormulaireView;
using m2000bt.View.FormulaireCell;
using m2000bt.ViewModel.FormulaireCell;
using m2000bt.ViewModel;
using m2000bt.Model;



namespace m2000bt.View.FormulaireView
{
	public class FormConfigUserAdminVw : ContentView
	{
		
		/// <summary>
		/// Public so code that hosts this view can reach the same view model instance that serves
		/// as its binding context.
		/// </summary>
		public FormConfigUserAdminVwMdl _viewmodel;

		public FormConfigUserAdminVw()
		{
			TableView table = new TableView()
			{
				Intent = TableIntent.Form,
				BackgroundColor = Color.FromHex("#F6F9FD"),
				HasUnevenRows = true,

			};

			TableRoot root = new TableRoot();
			table.Root = root;

			/***************Section ParamProtection *****************************/

			TableSection section_ParamProtection = new TableSection(FicLangue.S_Question20);

			MyTabCell LoginAdminCentraleCell = new MyTabCell(new Entry() { TextColor = Color.FromHex("#204474")
			});

			LoginAdminCentraleCell.SetValue(MyTabCell.TitleTextProperty, "Login");

			LoginAdminCentraleCell.EntreeFormulaire.SetBinding(Entry.TextProperty, "LoginAdminCentrale");

			LoginAdminCentraleCell.EntreeFormulaire.SetBinding(VisualElement.IsFocusedProperty, "FocusTeste");


			MyTabCell PasswordAdminCentraleCell = new MyTabCell(new Entry()
			{

				TextColor = Color.FromHex("#204474"),


				IsPassword = true
			});


			PasswordAdminCentraleCell.SetValue(MyTabCell.TitleTextProperty, FicLangue.MotPasseString);

			PasswordAdminCentraleCell.EntreeFormulaire.SetBinding(Entry.TextProperty, "PasswordAdminCentrale");

			// This binding replaces the IsPassword = true set in the initializer once the binding
			// context is assigned, so masking then follows ViewMotdePasseValid.
			PasswordAdminCentraleCell.EntreeFormulaire.SetBinding(Entry.IsPasswordProperty, "ViewMotdePasseValid");

			PasswordAdminCentraleCell.EntreeFormulaire.SetBinding(VisualElement.IsFocusedProperty, "FocusTeste");



			Button buttonHide = new Button()
			{
				BackgroundColor = Color.DarkGray,
				Text = FicLangue.S_Valider,
				ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0),
				Image = "ic_valid_blue_up.png"
			};

			MyTabCell buttonHideCell = new MyTabCell(buttonHide);

			// On = false is only the value before the binding context exists; the binding below
			// then sets it from the view model.
			SwitchCell ViewMotdePasseValidCell = new SwitchCell() { Text = FicLangue.S_Question58, On = false };


			ViewMotdePasseValidCell.SetBinding(SwitchCell.OnProperty, "ViewMotdePasseValid");


			section_ParamProtection.Add(LoginAdminCentraleCell);

			section_ParamProtection.Add(PasswordAdminCentraleCell);



			section_ParamProtection.Add(ViewMotdePasseValidCell);



			root.Add(section_ParamProtection);

			// The section holds three cells and the root one section, so this is 3 × 46 + 1 × 46 =
			// 184.
			table.HeightRequest = (section_ParamProtection.Count * 46) + root.Count * 46;

			Content = table;

			_viewmodel = new FormConfigUserAdminVwMdl();

			BindingContext = _viewmodel;
		}
	}
}
