/*
 * Builds the page for adding users to the database: an embedded central-user form sits above a
 * footer where the number of users to insert is set and the read and add commands are sent. The
 * numeric entry and the stepper are both bound to NombreUserToInsert, so a change in either one
 * updates the other through the view model. Every binding is declared by path before
 * BindingContext is set on the last line of the constructor, and each path resolves only once
 * AjoutUtilisateurBddVwMdl is attached. CleanupPage releases the embedded form's view model and
 * then this page's own view model.
 */
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.View._Base;
using m2000bt.View.FormulaireView;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using Xamarin.Forms;
using m2000bt.Model;
using m2000bt.Model.Converters;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    /// <summary>
    /// View permettant l'ajout d'utilisateurs
    /// </summary>
    public class AjoutUtilisateurBddVw : BasePageFooter
    {
		/// <summary>
		/// Embedded form, kept so CleanupPage can reach its view model.
		/// </summary>
		FormCentralUserVw          _viewshow;
		/// <summary>
		/// Page view model, created with this page's Navigation and used as the BindingContext.
		/// </summary>
		AjoutUtilisateurBddVwMdl   _viewmodel;

        /// <summary>
        /// constructeur
        /// </summary>
        public AjoutUtilisateurBddVw()
		{
			Title = FicLangue.AjoutUserString;

			// Creer la page 
			StackLayout mainlayout = new StackLayout
			{
				BackgroundColor = Color.FromHex("#F6F9FD"),
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Padding = 0
			};

			//Initialise les objets de saisie - echange avec le machine logique
            _viewshow = new FormCentralUserVw(Model.Constantes.CentralUser_Cst.SearchMode.AUTRE);
			// The form is the only child of the content area. The footer is passed separately to
			// setFooterChildren.
			mainlayout.Children.Add(_viewshow);
			setContentChildren(mainlayout);
	    
		    // definir le footer
            Grid MainGrid = new Grid
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = Color.FromHex("#204474"),
					RowSpacing = 2,
					ColumnSpacing = 5,
					Padding = new Thickness(5, 10, 5, 15),

					// The rows and columns will define the grid structure
					RowDefinitions = {
					new RowDefinition {Height = new GridLength(60)},
					new RowDefinition {Height = new GridLength(70)},
					new RowDefinition {Height = new GridLength(70)}
					},
					ColumnDefinitions = {
					new ColumnDefinition {Width = new GridLength(0.4, GridUnitType.Star)},
					new ColumnDefinition {Width = new GridLength(0.3, GridUnitType.Star)},
					new ColumnDefinition {Width = new GridLength(180)},
				}
				};
			// Read button spanning the second footer row. The layout puts the image to the right
			// of the text with no gap.
			MyButtonGray Button_Lecture = new MyButtonGray
			{
				Image = "ic_emission_blue_up.png",
				BackgroundColor = Color.DarkGray,
				Text = FicLangue.S_Lecturebadge,
				WidthRequest = App.ScreenWidth80percent,
				ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
			};
			Button_Lecture.setPathsImage("ic_emission_blue_up", "ic_emission_blue_down");
			// Only the command path is set here. The command is looked up on the view model once
			// BindingContext is assigned.
			Button_Lecture.SetBinding(Button.CommandProperty, "LectureIdUtilisateurCommand");


			Label label_NbUtilisateurs = new Label
			{
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = Color.White,
				FontSize = 15,
				Text = FicLangue.S_Question19
			};
			Entry Text_NbUtilisateurs = new Entry
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 70,
				FontSize = 20,
				TextColor = Color.White,
				Keyboard = Keyboard.Numeric,
				BackgroundColor = Color.DarkGray
			};
			// The converter turns the view model's numeric NombreUserToInsert into text for the
			// entry and back again. Its name says 16-bit unsigned integer.
			Text_NbUtilisateurs.SetBinding(Entry.TextProperty,
				new Binding("NombreUserToInsert", BindingMode.Default, new Uint16ToStringConverter(), null));

			Stepper _Stepper;
			// Range 1 to 2000 in steps of 1. The starting value is replaced by the bound
			// NombreUserToInsert once the view model is attached.
			_Stepper = new Stepper
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Minimum = 1,
				Maximum = 2000,
				Increment = 1,
				Value = 0.9
			};
			_Stepper.SetBinding(Stepper.ValueProperty, "NombreUserToInsert");

			MyButtonGray Button_Save = new MyButtonGray
			{
				Image = "ic_adduser_blue_up.png",
				BackgroundColor = Color.DarkGray,
				Text = FicLangue.AjoutUserString2,
				ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
			};
			Button_Save.setPathsImage("ic_adduser_blue_up", "ic_adduser_blue_down");
			Button_Save.SetBinding(Button.CommandProperty, "AjoutCommand");
			// The add button is hidden, not just disabled, while IsAddButtonEnable is false.
			Button_Save.SetBinding(IsVisibleProperty, "IsAddButtonEnable");

			// Add(view, left, right, top, bottom) uses exclusive right and bottom edges. Row 0
			// holds the label, entry and stepper in columns 0, 1 and 2. The two buttons span all
			// three columns in rows 1 and 2. For a footer 400 wide, 400 − 10 padding − 10 spacing
			// − 180 = 200 is split 0.4:0.3, giving about 114 and 86 for the label and the entry.
			MainGrid.Children.Add(label_NbUtilisateurs, 0, 1, 0, 1);
			MainGrid.Children.Add(Text_NbUtilisateurs, 1, 2, 0, 1);	
			MainGrid.Children.Add(_Stepper, 2, 3, 0, 1);
			MainGrid.Children.Add(Button_Lecture, 0, 3,1 ,2);
			MainGrid.Children.Add(Button_Save, 0, 3, 2, 3);

			// The footer grid is handed to the base page with a requested height of 220.
			setFooterChildren(MainGrid,220);


            _viewmodel = new AjoutUtilisateurBddVwMdl(Navigation);
					BindingContext = _viewmodel;
		}

        /// <summary>
        /// Nettoyage des classes
        /// </summary>
        public override void CleanupPage()
        {
            // The embedded form's view model is cleaned first, then the page's own.
            _viewshow._viewmodel.cleanUp();
            _viewmodel.cleanUp();
        }


    }
}
