/*
 * Builds an input page for one user: name and first name are typed into entries bound two-way to
 * usernom and userprenom, while the identifier is only displayed from NoTelecommande. A read
 * button sends LectureIdUtilisateurCommand, and an add button sends AjoutCommand, shown only while
 * btSauvegarde is true. Unlike the other user-management pages it derives directly from
 * ContentPage, has no CleanupPage override, and creates its view model without the page's
 * Navigation. All the controls sit in one fixed-size grid centred inside a padded stack.
 */
using Xamarin.Forms;

using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.Model;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    /// <summary>
    /// Page de saisie d'un utilisateur (nom, prénom, identifiant)
    /// </summary>
    public class UtilisateurSlimPlusVw : ContentPage
    {
        /// <summary>
        /// View model set as BindingContext at the end of the constructor. Every binding path below
        /// resolves against it.
        /// </summary>
        private UtilisateurSlimPlusVwMdl _viewmodel;
        /// <summary>
        /// Outer stack. It has 20 units of top padding and holds only the grid.
        /// </summary>
        private StackLayout _layout;
        /// <summary>
        /// Grid of six rows 70 high and four columns 50 wide. With spacing 5 and padding 5 on each
        /// side it measures 4×50 + 3×5 + 10 = 225 wide. It is centred horizontally, so it does not
        /// stretch with the screen.
        /// </summary>
        private Grid _layoutFooter;

        /// <summary>
        /// Controls kept as fields, although each is used only in the constructor.
        /// </summary>
        MyButtonGray _ButtonLecture;
        MyButtonGray _ButtonAdd;
        Label _nom, _prenom, _IDstr;
        Entry _nomEntry, _prenomEntry;
        Label _IDread;

        public UtilisateurSlimPlusVw()
        {
            Title = FicLangue.TabSecUsersTitre;

            //Initializes the content en view model.
            _layout = new StackLayout { Padding = new Thickness(0, 20, 0, 0), BackgroundColor = Color.FromHex("#204474"), VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 50 };
            _layoutFooter = new Grid
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.Center,
                            BackgroundColor = Color.FromHex("#204474"),
                            RowSpacing = 2,
                            ColumnSpacing = 5,
                            Padding = new Thickness(5, 10, 5, 15),

                            // The rows and columns will define the grid structure
                            RowDefinitions = {
                            new RowDefinition {Height = new GridLength(70)},
                            new RowDefinition {Height = new GridLength(70)},
                            new RowDefinition {Height = new GridLength(70)},
                            new RowDefinition {Height = new GridLength(70)},
                            new RowDefinition {Height = new GridLength(70)},
                            new RowDefinition {Height = new GridLength(70)},
                        },
                            ColumnDefinitions = {
                            new ColumnDefinition {Width = new GridLength(50)},
                            new ColumnDefinition {Width = new GridLength(50)},
                            new ColumnDefinition {Width = new GridLength(50)},
                            new ColumnDefinition {Width = new GridLength(50)}
                        }
                        };
            // The captions are fixed French strings rather than FicLangue entries, so they are not
            // translated.
            _nom = new Label { Text = "Nom ", TextColor = Color.LightGray, FontSize = 20, VerticalOptions = LayoutOptions.CenterAndExpand };
            _prenom = new Label { Text = "Prenom ", TextColor = Color.LightGray, FontSize = 20, VerticalOptions = LayoutOptions.Center };
            _IDstr = new Label { Text = "ID ", TextColor = Color.LightGray, VerticalOptions = LayoutOptions.Center, FontSize = 20 };
            _IDread = new Label { TextColor = Color.LightGray, VerticalOptions = LayoutOptions.Center, FontSize = 20 };
            // The identifier is read-only on this page. It changes only when the view model
            // updates NoTelecommande, for example after the read command.
            _IDread.SetBinding(Label.TextProperty, "NoTelecommande");

            // The name and first-name entries use the background colour of the layout, so only
            // their dark grey italic text marks them.
            _nomEntry = new Entry { HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 70, FontSize = 20, TextColor = Color.DarkGray, BackgroundColor = Color.FromHex("#204474"), FontAttributes = FontAttributes.Italic };
            // Entry.Text binds two-way by default, so typing writes straight into usernom on the
            // view model.
            _nomEntry.SetBinding(Entry.TextProperty, "usernom");
            _prenomEntry = new Entry { HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.Center, WidthRequest = 70, FontSize = 20, TextColor = Color.DarkGray, BackgroundColor = Color.FromHex("#204474"), FontAttributes = FontAttributes.Italic };
            _prenomEntry.SetBinding(Entry.TextProperty, "userprenom");
            
            // LAYOUTS
            _ButtonLecture = new MyButtonGray
            {
                Image = "ic_emission_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = FicLangue.S_Lecturebadge,
                WidthRequest = App.ScreenWidth80percent,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            };
            // The first argument is the resting image and the second the image used in the pressed
            // state, following the up/down naming.
            _ButtonLecture.setPathsImage("ic_emission_blue_up", "ic_emission_blue_down");
            _ButtonLecture.SetBinding(Button.CommandProperty, "LectureIdUtilisateurCommand");
            _ButtonAdd = new MyButtonGray
            {
                Image = "ic_adduser_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = FicLangue.AjoutUserString2,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            };
            _ButtonAdd.setPathsImage("ic_adduser_blue_up", "ic_adduser_blue_down");
            _ButtonAdd.SetBinding(Button.CommandProperty, "AjoutCommand");
            // The add button appears only when btSauvegarde is true on the view model.
            _ButtonAdd.SetBinding(IsVisibleProperty, "btSauvegarde");

            // Each label takes columns 0 to 1 and its value columns 2 to 3, in rows 0, 1 and 2.
            // Both buttons span all four columns, in rows 3 and 4. Row 5 stays empty and only adds
            // height.
            _layoutFooter.Children.Add(_nom, 0, 2, 0, 1);
            _layoutFooter.Children.Add(_nomEntry, 2, 4, 0, 1);
            _layoutFooter.Children.Add(_prenom, 0, 2, 1, 2);
            _layoutFooter.Children.Add(_prenomEntry, 2, 4, 1, 2);
            _layoutFooter.Children.Add(_IDstr, 0, 2, 2, 3 );
            _layoutFooter.Children.Add(_IDread, 2, 4, 2, 3);
            _layoutFooter.Children.Add(_ButtonLecture, 0, 4, 3, 4);
            _layoutFooter.Children.Add(_ButtonAdd, 0, 4, 4, 5);
            _layout.Children.Add(_layoutFooter);
            // Content is set before the view model exists. The bindings stay pending until
            // BindingContext is assigned.
            Content = _layout;

            // Constructed with no arguments, so the view model is not given this page's
            // Navigation.
            _viewmodel = new UtilisateurSlimPlusVwMdl();
            BindingContext = _viewmodel;

        }


    }
}
