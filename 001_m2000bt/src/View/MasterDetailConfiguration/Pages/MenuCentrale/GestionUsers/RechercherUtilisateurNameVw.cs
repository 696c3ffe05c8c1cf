/*
 * Builds the page for looking up a user by name. It has a search bar with a button and a free-text
 * entry, the shared user form in name search mode, and a two-row footer with delete, validate,
 * previous and next buttons. Controls are wired by binding paths to a
 * RechercherUtilisateurNameVwMdl, which is set as BindingContext at the end of the constructor.
 * Each footer button also binds its visibility, and previous and next also bind their enabled
 * state, so the view model decides which actions appear and which can be used. The name entry is
 * cleared the first time it gains focus, tracked by a local flag captured in its Focused handler.
 */
using System;
using Xamarin.Forms;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.View.FormulaireView;
using m2000bt.View._Base;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    public class RechercherUtilisateurNameVw : BasePageFooter
    {
        /// <summary>
        /// The footer grid is held as a field. The constructor fills it and hands it to
        /// setFooterChildren.
        /// </summary>
        Grid _layoutFooter;
        /// <summary>
        /// Held as a field so that the Focused handler can clear its text.
        /// </summary>
        Entry _nomUserEntry;
          MyButtonGray _buttonValid;
        RechercherUtilisateurNameVwMdl _viewmodel;
        FormCentralUserVw _viewshow;

        public RechercherUtilisateurNameVw()
        {
            // Captured by the Focused lambda below, so it lives as long as that handler and flips
            // to false only once for the page's lifetime.
            bool firstTouch = true;

            Content = Content;
            Title = Model.FicLangue.S_ButtonSearchUserByName;

            var FormInnerLayout = new StackLayout()
            {
                BackgroundColor = Color.FromHex("#F6F9FD"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0
            };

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
            { Image = "ic_search_blue_up.png", BackgroundColor = Color.LightGray, Text = Model.FicLangue.S_Recherche,  ContentLayout =  new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)};
            searchBtn.setPathsImage("ic_search_blue_up","ic_search_blue_up");
            searchBtn.SetBinding(Button.CommandProperty, "RechercherUserCommand");

            _nomUserEntry=new Entry { HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center,  FontSize = 14 , TextColor = Color.LightGray, Keyboard = Keyboard.Default, BackgroundColor = Color.FromHex("#204474"), FontAttributes = FontAttributes.Italic };
            // Entry.Text binds two-way by default, so clearing the text on first focus also writes
            // an empty string into NomUserTrouve.
            _nomUserEntry.SetBinding(Entry.TextProperty, "NomUserTrouve");

            // Example: the view model fills NomUserTrouve with a value. The first tap clears it so
            // the user can type a fresh name, and later taps, with firstTouch now false, leave the
            // text alone.
            _nomUserEntry.Focused += (sender, e) =>
            {
                // Queues the clear on the main thread, so it runs after the Focused event has
                // returned and on the thread that may change the entry.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (firstTouch)
                    {
                        firstTouch = false;
                        _nomUserEntry.Text = "";
                    }
                });
            };

            searchGrid.Children.Add(searchBtn, 0, 1, 0, 1);
            searchGrid.Children.Add(_nomUserEntry, 1, 2, 0, 1);
            FormInnerLayout.Children.Add(searchGrid);

            // PAR_NOM puts the shared user form in name search mode.
            _viewshow = new FormCentralUserVw(Model.Constantes.CentralUser_Cst.SearchMode.PAR_NOM);
            FormInnerLayout.Children.Add(_viewshow);

            setContentChildren(FormInnerLayout);

            // Two 70-unit rows of two equal columns: delete and validate go on row 0, previous and
            // next on row 1.
            _layoutFooter = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#204474"),
                RowSpacing = 2,
                ColumnSpacing = 5,
                Padding = new Thickness(5, 10, 5, 15),
                RowDefinitions =
                        {
                            new RowDefinition {Height = new GridLength (70) },
                            new RowDefinition {Height = new GridLength (70) }
                        },
                ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)},
                            new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)}
                        },

            };

            var deleteBtn= new MyButtonGray
            {
                Image = "ic_delet_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = Model.FicLangue.S_Supprimer
            };
            deleteBtn.setPathsImage("ic_delet_blue_up", "ic_delet_blue_down");
            deleteBtn.SetBinding(Button.CommandProperty, "SupprimerUserCommand");
            // The delete button is shown only while IsDeleteButtonEnable is true. This flag drives
            // visibility, not IsEnabled.
            deleteBtn.SetBinding(VisualElement.IsVisibleProperty, "IsDeleteButtonEnable");

            var preBtn = new MyButtonGray
            {
                Image = "ic_precedent_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = Model.FicLangue.S_Precedent
            };
            preBtn.setPathsImage("ic_precedent_blue_up", "ic_precedent_blue_down");
            preBtn.SetBinding(Button.CommandProperty, "PrecedentNomUserCommand");
            // Previous and next each bind both an enabled flag and a visible flag, so the view
            // model can either grey a button out or hide it.
            preBtn.SetBinding(VisualElement.IsEnabledProperty, "IsPreButtonEnable");
            preBtn.SetBinding(VisualElement.IsVisibleProperty, "IsPreButtonVisible");

            var nextBtn = new MyButtonGray
            {
                Image = "ic_suivant_blue_up.png", 
                BackgroundColor = Color.DarkGray,
                Text = Model.FicLangue.S_Suivant,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            };
            nextBtn.setPathsImage("ic_suivant_blue_up", "ic_suivant_blue_down");
            nextBtn.SetBinding(Button.CommandProperty, "SuivantNomUserCommand");
            nextBtn.SetBinding(VisualElement.IsEnabledProperty, "IsSuiButtonEnable");
            nextBtn.SetBinding(VisualElement.IsVisibleProperty, "IsSuiButtonVisible");

            _buttonValid = new MyButtonGray
            {
                Image = "ic_edit_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = Model.FicLangue.S_Valider,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            };
            _buttonValid.setPathsImage("ic_valid_blue_up", "ic_valid_blue_down");
            _buttonValid.SetBinding(Button.CommandProperty, "ValidCommand");
            // Visible only while IsValidButtonEnable is true, and when tapped it runs
            // ValidCommand.
            _buttonValid.SetBinding(VisualElement.IsVisibleProperty, "IsValidButtonEnable");

            _layoutFooter.Children.Add(deleteBtn, 0, 1, 0, 1);
            _layoutFooter.Children.Add(_buttonValid, 1, 2, 0, 1);
            _layoutFooter.Children.Add(preBtn, 0, 1, 1, 2);
            _layoutFooter.Children.Add(nextBtn, 1, 2, 1, 2);

            setFooterChildren(_layoutFooter, 160);

            // The view model receives this page's Navigation. Setting it as BindingContext makes
            // all the bindings declared above take effect.
            _viewmodel = new RechercherUtilisateurNameVwMdl(Navigation);
            this.BindingContext = _viewmodel;
        }


        /// <summary>
        /// Cleans up the embedded form's view model first, then the page's own.
        /// </summary>
        public override void CleanupPage()
        {
            _viewshow._viewmodel.cleanUp();
            _viewmodel.cleanUp();

        }
        /// <summary>
        /// Detaches this handler from the view model's modeViewHandler once the sender reports
        /// IsFormulaireEnable as true, so later mode changes no longer reach this page.
        /// </summary>
        public void RaiseViewChanged(object sender, EventArgs arg)
        {
            if((sender as RechercherUtilisateurNameVwMdl).IsFormulaireEnable == true)
            {
               _viewmodel.modeViewHandler -= RaiseViewChanged;
            }


        }
    }
}
