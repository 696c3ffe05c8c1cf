/*
 * Builds the relay settings tab of the central configuration. A single relay form fills the
 * content area, and a one-row footer holds the validation button bound to ConfigRelaisVwMdl. The
 * view model is created after the layout is built and starts with IsFormulaireEnable set to false.
 * CleanupPage releases the form's view model and then the page's own.
 */
using m2000bt.View._Base;
using m2000bt.View.FormulaireView;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionConfigCentrale;

using Xamarin.Forms;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionConfigCentrale
{
    public class ConfigRelaisVw : BasePageFooter 
    {
        private ConfigRelaisVwMdl _viewmodel;
        private FormConfigRelayVw _viewrelais;

        public ConfigRelaisVw()
        {
            base.Content = Content;
            Title = Model.FicLangue.S_Relais;
            // On iOS only, the tab gets an icon and the page background is set to red.
            if (Device.RuntimePlatform == "iOS")
            {
                base.Icon = Model.FicLangue.S_img_Relais;
                BackgroundColor = Color.Red;
            }

            // Command and visibility are bound by path, as on the general tab. The button shows
            // only while IsValidButtonEnabled is true.
            UILib.Renderer.ButtonType.MyButtonGray _buttonBas = new UILib.Renderer.ButtonType.MyButtonGray
            {
                Image = "ic_valid_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = Model.FicLangue.S_Valider,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            };
            _buttonBas.setPathsImage("ic_valid_blue_up", "ic_valid_blue_down");
            _buttonBas.SetBinding(Button.CommandProperty, "ValidCommand");
            _buttonBas.SetBinding(Button.IsVisibleProperty, "IsValidButtonEnabled");
              

            // One 65-unit row plus 10 units of top and 10 of bottom padding: 65 + 10 + 10 = 85.
            // This is the footer height passed to setFooterChildren.
            Grid grdBas = new Grid
            {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height =new GridLength (65 , GridUnitType.Absolute) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength ( 1 , GridUnitType.Star) } ,
                    new ColumnDefinition { Width = new GridLength ( 1 , GridUnitType.Star) }
                }
            };
              
            // Placed in column 1 only, so the button fills the right half and the left column
            // stays empty.
            grdBas.Children.Add(_buttonBas, 1, 2, 0, 1);

            StackLayout stackBase = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Spacing = 0,
                Padding = 0,
                Children =
                {
                }
            };

            _viewrelais = new FormConfigRelayVw();
            stackBase.Children.Add(_viewrelais);

            setContentChildren(stackBase);
            setFooterChildren(grdBas , 85 );
             
            // IsFormulaireEnable is set to false before the view model becomes the BindingContext.
            // Bindings therefore read false when they first resolve.
            _viewmodel = new ConfigRelaisVwMdl(Navigation);
            _viewmodel.IsFormulaireEnable = false;
            BindingContext = _viewmodel;
        }

        /// <summary>
        /// The form's view model is cleaned before the page's own.
        /// </summary>
        public override void CleanupPage()
        {
            _viewrelais._viewmodel.cleanUp();
            _viewmodel.cleanUp();
        }

        /// <summary>
        /// Returning true consumes the back press, so the page stays open.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
