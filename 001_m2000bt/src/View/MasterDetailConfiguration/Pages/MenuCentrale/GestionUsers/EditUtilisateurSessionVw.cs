/*
 * Builds, in code, a page for editing one user's session record. A two-column grid of eight
 * 60-unit rows holds the user name and password entries, followed by six labelled switches. A
 * footer grid holds the delete and validate buttons. Every input and button is tied by binding
 * path to EditUtilisateurSessionVwMdl, which the constructor creates from the page's Navigation
 * and the numuser byte and sets as BindingContext only after all controls and bindings exist. The
 * view model's modeViewHandler event is routed to RaiseViewChanged, and CleanupPage hands teardown
 * to the view model's cleanUp.
 */
using System;
using Xamarin.Forms;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.Model;
using m2000bt.UILib;
using m2000bt.View._Base;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.UILib.Renderer.SwitchType;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    /// <summary>
    /// Inherits the body/footer split from BasePageFooter: the editing grid goes in through
    /// setContentChildren and the button row through setFooterChildren.
    /// </summary>
    public class EditUtilisateurSessionVw : BasePageFooter
    {
       
        /// <summary>
        /// The only button kept in a field; its visibility follows the view model's
        /// EditerValidCommandFlag through the binding set near the end of the constructor.
        /// </summary>
        MyButtonGray _buttonValid;
        /// <summary>
        /// Assigned at the end of the constructor and read again by CleanupPage, so it is non-null
        /// once construction finishes.
        /// </summary>
        EditUtilisateurSessionVwMdl _viewmodel;
        /// <summary>
        /// The page never reads numuser itself; it is forwarded unchanged to the view model
        /// constructor together with Navigation.
        /// </summary>
        public EditUtilisateurSessionVw(byte numuser)
        {
            Content = Content;
            // The title comes from FicLangue's S_Question28 member, like every other visible
            // string on this page.
            Title = FicLangue.S_Question28;
            StackLayout mainlayout;
            // Zero spacing and padding let the dark grid below fill this stack edge to edge, so
            // the light background shows only where the grid does not reach.
            mainlayout = new StackLayout () { BackgroundColor = Color.FromHex("#F6F9FD"),
                VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0 };
                // Fixed height: 8 rows × 60 plus 7 gaps × 2 plus padding 10 + 15 gives 519 units.
                // Widths split 6:4 after padding and spacing; for example, a 400-unit-wide page
                // leaves 400 − 10 − 5 = 385, giving 231 for labels and 154 for inputs.
                Grid listgrid = new Grid()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#204474"),
                    RowSpacing = 2,
                    ColumnSpacing = 5,
                    Padding = new Thickness(5, 10, 5, 15),
                    RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) },
                            new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) },
                            new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) },
                            new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) },
                            new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) },
                            new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) },
                            new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) },
                            new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) }
                        },
                    ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength(6, GridUnitType.Star)},
                            new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                        }
                };
                // The background matches the grid's own colour so the entry blends into its row;
                // the name text is DarkGray while the password text is LightGray.
                Entry entryusernom = new Entry
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 70,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    TextColor = Color.DarkGray,
                    BackgroundColor = Color.FromHex("#204474"),
                    FontAttributes = FontAttributes.Bold,
                };
                // Entry.Text binds two-way by default, so edits flow back into the view model's
                // usernom property.
                entryusernom.SetBinding(Entry.TextProperty, "usernom");
                // Lets the view model lock the name field through usernomenable; the password
                // entry has no such binding and stays enabled from the page's side.
                entryusernom.SetBinding(IsEnabledProperty, "usernomenable");
                // Both entries bind the same FocusOnFlag path.
                entryusernom.SetBinding(IsFocusedProperty, "FocusOnFlag");
                Label labelusernom = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 70,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    TextColor = Color.LightGray,
                    Text = FicLangue.TabSecUsersTitre,
                };

                Entry entryuserpassword = new Entry
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 70,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    TextColor = Color.LightGray,
                    BackgroundColor = Color.FromHex("#204474"),
                    FontAttributes = FontAttributes.Bold,
                };
                entryuserpassword.SetBinding(Entry.TextProperty, "usermotdepasse");
                entryuserpassword.SetBinding(IsFocusedProperty, "FocusOnFlag");
            
                Label labeluserpassword = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 70,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    TextColor = Color.LightGray,
                    Text = FicLangue.MotPasseString,
                };

                // The six policy labels take indexes 0 to 5 of FicLangue.S_Question72, so that
                // collection needs at least six entries, or indexing past its end fails here
                // during construction.
                Label labelpolicy0 = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 70,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    TextColor = Color.LightGray,
                    Text = FicLangue.S_Question72[0],
                };
                // Index 0 uses the stock Switch, while indexes 1 to 5 use MySwitch. All six bind
                // IsToggledProperty, which is two-way by default, to IsFlag1on through IsFlag6on
                // in order.
                Switch switchpolicy0 = new Switch { HorizontalOptions = LayoutOptions.Center };
                switchpolicy0.SetBinding(Switch.IsToggledProperty, "IsFlag1on");
                Label labelpolicy1 = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 70,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    TextColor = Color.LightGray,
                    Text = FicLangue.S_Question72[1],
                };

                MySwitch switchpolicy1 = new MySwitch { HorizontalOptions = LayoutOptions.Center };
                switchpolicy1.SetBinding(Switch.IsToggledProperty, "IsFlag2on");
                Label labelpolicy2 = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 70,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    TextColor = Color.LightGray,
                    Text = FicLangue.S_Question72[2],
                };
                MySwitch switchpolicy2 = new MySwitch { HorizontalOptions = LayoutOptions.Center };
                switchpolicy2.SetBinding(Switch.IsToggledProperty, "IsFlag3on");
                Label labelpolicy3 = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 70,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    TextColor = Color.LightGray,
                    Text = FicLangue.S_Question72[3],
                };
                MySwitch switchpolicy3 = new MySwitch { HorizontalOptions = LayoutOptions.Center };
                switchpolicy3.SetBinding(Switch.IsToggledProperty, "IsFlag4on");
                Label labelpolicy4 = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 70,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    TextColor = Color.LightGray,
                    Text = FicLangue.S_Question72[4],
                };
                MySwitch switchpolicy4 = new MySwitch { HorizontalOptions = LayoutOptions.Center };
                switchpolicy4.SetBinding(Switch.IsToggledProperty, "IsFlag5on");
                Label labelpolicy5 = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 70,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    TextColor = Color.LightGray,
                    Text = FicLangue.S_Question72[5],
                };
                MySwitch switchpolicy5 = new MySwitch { HorizontalOptions = LayoutOptions.Center };
                switchpolicy5.SetBinding(Switch.IsToggledProperty, "IsFlag6on");

                // Children.Add takes left, right, top and bottom, with right and bottom exclusive.
                // So (0,1,0,1) puts the label in column 0, row 0, and (1,2,0,1) puts its input in
                // column 1, row 0. Each later pair moves one row down, ending at row 7 for the
                // sixth policy.
                listgrid.Children.Add(labelusernom, 0, 1, 0, 1);
                listgrid.Children.Add(entryusernom, 1, 2, 0, 1);


                listgrid.Children.Add(labeluserpassword, 0, 1, 1, 2);
                listgrid.Children.Add(entryuserpassword, 1, 2, 1, 2);


                listgrid.Children.Add(labelpolicy0, 0, 1, 2, 3);
                listgrid.Children.Add(switchpolicy0, 1, 2, 2, 3);


                listgrid.Children.Add(labelpolicy1, 0, 1, 3, 4);
                listgrid.Children.Add(switchpolicy1, 1, 2, 3, 4);


                listgrid.Children.Add(labelpolicy2, 0, 1, 4, 5);
                listgrid.Children.Add(switchpolicy2, 1, 2, 4, 5);


                listgrid.Children.Add(labelpolicy3, 0, 1, 5, 6);
                listgrid.Children.Add(switchpolicy3, 1, 2, 5, 6);

                listgrid.Children.Add(labelpolicy4, 0, 1, 6, 7);
                listgrid.Children.Add(switchpolicy4, 1, 2, 6, 7);

                listgrid.Children.Add(labelpolicy5, 0, 1, 7, 8);
                listgrid.Children.Add(switchpolicy5, 1, 2, 7, 8);
                mainlayout.Children.Add(listgrid);
            // The outer stack, not the grid, is handed to the base page, so the light stack
            // background sits behind the grid.
            setContentChildren(mainlayout);
            // One 60-unit row split into two equal star columns: delete goes in column 0 on the
            // left and validate in column 1 on the right.
            Grid footergrid = new Grid
          {
              
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#204474"),
                    RowSpacing = 2,
                    ColumnSpacing = 5,
                    Padding = new Thickness(5, 10, 5, 15),
                    RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) },
                        },
                    ColumnDefinitions =
                        {

                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },

                        }

                };

                MyButtonGray buttonLecture = new MyButtonGray
                {
                    Image = "ic_emission_blue_up.png",
                    BackgroundColor = Color.DarkGray,
                    Text = FicLangue.S_Lecturebadge,

                };
            // The names given to setPathsImage for the up and down states omit the .png suffix
            // that the Image property uses.
            buttonLecture.setPathsImage("ic_emission_blue_up", "ic_emission_blue_down");
			buttonLecture.SetBinding(Button.CommandProperty, "LectureIdUtilisateurCommand");

                MyButtonGray buttonPrec = new MyButtonGray
                {
                    Image = "ic_precedent_blue_up.png",
                    BackgroundColor = Color.DarkGray,
                    Text = FicLangue.S_Precedent,
                };
            buttonPrec.setPathsImage("ic_precedent_blue_up", "ic_precedent_blue_down");
			buttonPrec.SetBinding(Button.CommandProperty, "PrecedentUserCommand");

                // ImagePosition.Right with zero spacing places the icon after the text; the
                // validate button uses the same layout.
                MyButtonGray buttonSuiv = new MyButtonGray
                {
                    Image = "ic_suivant_blue_up.png",
                    BackgroundColor = Color.DarkGray,
                    Text = FicLangue.S_Suivant,
                    ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
                };
            buttonSuiv.setPathsImage("ic_suivant_blue_up", "ic_suivant_blue_down");
			buttonSuiv.SetBinding(Button.CommandProperty, "SuivantUserCommand");

                MyButtonGray buttonSuppr = new MyButtonGray
                {
                    Image = "ic_delet_blue_up.png",
                    BackgroundColor = Color.DarkGray,
                    Text = FicLangue.S_Supprimer
                };
            buttonSuppr.setPathsImage("ic_delet_blue_up", "ic_delet_blue_down");
			buttonSuppr.SetBinding(Button.CommandProperty, "SupprimerUserCommand");

                _buttonValid = new MyButtonGray
                {
                    Image = "ic_valid_blue_up.png",
                    BackgroundColor = Color.DarkGray,
                    Text = FicLangue.S_Valider,
                    ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
                };
                _buttonValid.setPathsImage("ic_valid_blue_up", "ic_valid_blue_down");
                // Command and visibility are bound separately, so the view model can hide validate
                // through EditerValidCommandFlag independently of whether ValidCommand can
                // execute.
                _buttonValid.SetBinding(Button.CommandProperty, "ValidCommand");
                _buttonValid.SetBinding(IsVisibleProperty, "EditerValidCommandFlag");

                footergrid.Children.Add(_buttonValid, 1, 2, 0, 1);
                footergrid.Children.Add(buttonSuppr, 0, 1, 0, 1);
            setFooterChildren(footergrid, 80);

            // Created last so it receives the page's Navigation; every binding path above resolves
            // against it only once BindingContext is assigned two lines later.
            _viewmodel = new EditUtilisateurSessionVwMdl(Navigation, numuser);
            // Whatever the view model raises through modeViewHandler reaches RaiseViewChanged
            // below.
            _viewmodel.modeViewHandler += RaiseViewChanged;
            BindingContext = _viewmodel;
        }

        /// <summary>
        /// Delegates teardown to the view model, relying on the constructor having assigned
        /// _viewmodel.
        /// </summary>
        public override void CleanupPage()
        {
            _viewmodel.cleanUp();
        }
        /// <summary>
        /// The signature matches EventHandler so it can be attached to modeViewHandler; its body
        /// takes no action.
        /// </summary>
        public void RaiseViewChanged(object sender, EventArgs arg)
        {

        }
    }
}
