/*
 * Configures one time range, chosen by its number, with the FormConfigPlageHoraireVw form as the
 * body and a footer holding a display-mode picker above a validate button. The number goes to
 * ManagePlageHoraireVwMdl, which becomes the page's BindingContext and feeds the picker list, its
 * selected index, and the validate command and its visibility. CleanupPage tears down both this
 * page's view model and the form's own view model.
 */
#region using
using Xamarin.Forms;
using m2000bt.View;
using m2000bt.UILib;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.Model;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires;
using m2000bt.View._Base;
using m2000bt.View.FormulaireView;
#endregion

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires
{
    /// <summary>
    /// Page de configuration d'une plage horaire
    /// </summary>
    public class ManagePlageHoraireVw : BasePageFooter
    {
        #region propriétés
        private ManagePlageHoraireVwMdl _viewmodel;
        private FormConfigPlageHoraireVw _viewShow;
        #endregion Propriétés

        #region constructeur
        /// <summary>
        /// numPlageHoraire is a byte, so the range number passed on to the view model is between 0
        /// and 255.
        /// </summary>
        public ManagePlageHoraireVw(byte numPlageHoraire)
        {
            Content = Content;
            Title = FicLangue.S_PlageHoraireManager;

            Picker lPickerModeAff = new Picker()
            {
                BackgroundColor = Xamarin.Forms.Color.LightGray,
                Title = FicLangue.S_ModeAffichage,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Xamarin.Forms.Color.FromHex("#204474"),
            };
            lPickerModeAff.SetBinding(Picker.ItemsSourceProperty, "ListOptionAffichagePlageHoraire");
            // The selected index is bound as a number, so the view model's mode is the position of
            // the option in ListOptionAffichagePlageHoraire, and -1 when nothing is selected.
            lPickerModeAff.SetBinding(Picker.SelectedIndexProperty, "ModeAffichagePlageHoraire");

            MyButtonGray lBtnValid = new MyButtonGray()
            {
                Image = "ic_valid_blue_up.png",
                BackgroundColor = Xamarin.Forms.Color.DarkGray,
                Text = FicLangue.S_Valider,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0),
            };
            lBtnValid.setPathsImage("ic_valid_blue_up", "ic_valid_blue_down");

            lBtnValid.SetBinding(Button.CommandProperty, "ValidCommand");
            // The view model decides through IsButtonValidVisible whether validation is offered at
            // all.
            lBtnValid.SetBinding(VisualElement.IsVisibleProperty, "IsButtonValidVisible");

            // The two fixed rows of 45 plus 10 of top and 10 of bottom padding add up to 110, the
            // value passed with the footer below.
            Grid lGridButtonLayout = new Grid()
            {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(45, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(45, GridUnitType.Absolute) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                },
                Children =
                {
                    {lPickerModeAff, 0, 2, 0, 1},
                    {lBtnValid, 0, 2, 1, 2},
                },
            };
            _viewShow = new FormConfigPlageHoraireVw();
            setContentChildren(_viewShow);
            setFooterChildren(lGridButtonLayout, 110);
            _viewmodel = new ManagePlageHoraireVwMdl(Navigation, numPlageHoraire);
            BindingContext = _viewmodel;
        }
        #endregion constructeur

        #region Events
        /// <summary>
        /// Both view models are cleaned, because the form in the body holds its own view model
        /// apart from this page's one.
        /// </summary>
        public override void CleanupPage()
        {
            _viewmodel.cleanUp();
            _viewShow._viewmodel.cleanUp();
        }
        #endregion Events
    }

}
