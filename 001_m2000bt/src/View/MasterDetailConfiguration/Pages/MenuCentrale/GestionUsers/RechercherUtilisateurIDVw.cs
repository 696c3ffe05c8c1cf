/*
 * Builds the page for looking up a user by numeric ID. It has a search bar with a button and an
 * entry, the shared user form in ID search mode, and a footer with previous, next, badge-reading,
 * delete and validate buttons. The button commands and the entry's text are wired only through
 * binding paths to a RechercherUtilisateurIDVwMdl. The constructor creates that view model last
 * and sets it as the BindingContext, and from then on the paths are resolved against it.
 * CleanupPage releases the embedded form's view model and then the page's own.
 */
using System;
using Xamarin.Forms;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.View.FormulaireView;
using m2000bt.View._Base;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    public class RechercherUtilisateurIDVw : BasePageFooter
    {
        /// <summary>
        /// Unlike the other buttons, this one is kept as a field, and its visibility follows the
        /// view model's EditerValidCommandFlag.
        /// </summary>
        MyButtonGray _buttonValid;
        RechercherUtilisateurIDVwMdl _viewmodel;
        /// <summary>
        /// The embedded user form is held here so that CleanupPage can reach its view model.
        /// </summary>
        FormCentralUserVw _viewshow;

        public RechercherUtilisateurIDVw()
        {
            
            Content = Content;
            Title = Model.FicLangue.S_ButtonSearchUserById;

            var FormInnerLayout = new StackLayout()
            {
                BackgroundColor = Color.FromHex("#F6F9FD"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0
            };

            // A single 60-unit row split into star widths 6 and 4, so the search button gets 60%
            // of the width and the ID entry 40%.
            var searchGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#204474"),
                RowSpacing = 2,
                ColumnSpacing = 5,
                Padding = new Thickness(5, 10, 5, 15),
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(60)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength (6, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength (4, GridUnitType.Star)}
                }
            };

            var searchBtn = new MyButtonGray
            { Image = "ic_search_blue_up.png", Text = Model.FicLangue.S_Recherche,  ContentLayout =  new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)};
            searchBtn.setPathsImage("ic_search_blue_up","ic_search_blue_up");
            // The binding is by property name only, and the path resolves once the view model
            // becomes the BindingContext at the end of the constructor.
            searchBtn.SetBinding(Button.CommandProperty, "RechercherUserIdCmd");

            // A numeric keyboard suits a user ID. Entry.Text binds two-way by default, so what the
            // user types is written into IdUserEmeteur.
            var idEntry = new Entry {  HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, FontSize = 20, WidthRequest = 70 , TextColor = Color.DarkGray, Keyboard = Keyboard.Numeric , BackgroundColor = Color.FromHex("#204474"), FontAttributes = FontAttributes.Italic };
            idEntry.SetBinding(Entry.TextProperty, "IdUserEmeteur");

            searchGrid.Children.Add(searchBtn, 0, 1, 0, 1);
            searchGrid.Children.Add(idEntry, 1, 3, 0, 1);
            FormInnerLayout.Children.Add(searchGrid);

            // PAR_ID puts the shared user form in ID search mode, while the name search page
            // passes PAR_NOM to the same form.
            _viewshow = new FormCentralUserVw(Model.Constantes.CentralUser_Cst.SearchMode.PAR_ID);
            FormInnerLayout.Children.Add(_viewshow);

            setContentChildren(FormInnerLayout);

            // Three rows of two equal columns, with heights 60, 70 and 70. Previous and next sit
            // on row 0, badge reading and delete on row 1, and the validate button spans both
            // columns on row 2.
            var FooterGridLayout =new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#204474"),
                RowSpacing = 2,
                ColumnSpacing = 5,
                Padding = new Thickness(5, 10, 5, 15),
                RowDefinitions =
                        {
                            new RowDefinition {Height = new GridLength (60) },
                            new RowDefinition {Height = new GridLength (70) },
                            new RowDefinition {Height = new GridLength (70) }
                        },
                ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)},
                            new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)}
                        }
            };

            var lectureBtn = new MyButtonGray { Image = "ic_emission_blue_up.png", Text = Model.FicLangue.S_Lecturebadge};
            lectureBtn.setPathsImage("ic_emission_blue_up", "ic_emission_blue_down");
            lectureBtn.SetBinding(Button.CommandProperty, "LectureIdUtilisateurCommand");

            var preBtn = new MyButtonGray{ Image = "ic_precedent_blue_up.png", BackgroundColor = Color.DarkGray,  Text = Model.FicLangue.S_Precedent};
            preBtn.setPathsImage("ic_precedent_blue_up", "ic_precedent_blue_down");
            preBtn.SetBinding(Button.CommandProperty, "PrecedentUserCommand");

            var nextBtn = new MyButtonGray{ Image = "ic_suivant_blue_up.png", BackgroundColor = Color.DarkGray, Text = Model.FicLangue.S_Suivant, ContentLayout =  new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0) };
            nextBtn.setPathsImage("ic_suivant_blue_up", "ic_suivant_blue_down");
            nextBtn.SetBinding(Button.CommandProperty, "SuivantUserCommand");

            var deleteBtn = new MyButtonGray { Image = "ic_delet_blue_up.png", BackgroundColor = Color.DarkGray, Text = Model.FicLangue.S_Supprimer};
            deleteBtn.setPathsImage("ic_delet_blue_up", "ic_delet_blue_down");
            deleteBtn.SetBinding(Button.CommandProperty, "SupprimerUserCommand");

            _buttonValid = new MyButtonGray { Image = "ic_valid_blue_up.png", BackgroundColor = Color.DarkGray, Text = Model.FicLangue.S_Valider, ContentLayout =  new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)};
            _buttonValid.setPathsImage("ic_valid_blue_up", "ic_valid_blue_down");
            _buttonValid.SetBinding(Button.CommandProperty, "EditerValidCommand");
            // The validate button is visible only while EditerValidCommandFlag is true, so the
            // view model decides when validating is offered.
            _buttonValid.SetBinding(VisualElement.IsVisibleProperty, "EditerValidCommandFlag");

            FooterGridLayout.Children.Add(preBtn, 0, 1, 0, 1);
            FooterGridLayout.Children.Add(nextBtn, 1, 2, 0, 1);
            FooterGridLayout.Children.Add(lectureBtn, 0, 1, 1, 2);
            FooterGridLayout.Children.Add(deleteBtn, 1, 2, 1, 2);
            FooterGridLayout.Children.Add(_buttonValid, 0, 2, 2, 3);

            setFooterChildren(FooterGridLayout, 220);

            // The view model is created after all bindings are declared and receives this page's
            // Navigation. Assigning it as BindingContext below makes every binding above take
            // effect.
            _viewmodel = new RechercherUtilisateurIDVwMdl(Navigation);
            _viewmodel.modeViewHandler += RaiseViewChanged;
            this.BindingContext = _viewmodel;
        }


        /// <summary>
        /// Cleans up the embedded form's view model before the page's own. Both are created in the
        /// constructor, so this relies on the constructor having completed.
        /// </summary>
        public override void CleanupPage()
        {
            _viewshow._viewmodel.cleanUp();
            _viewmodel.cleanUp();

        }
        public void RaiseViewChanged(object sender, EventArgs arg)
        {


        }
    }
}
