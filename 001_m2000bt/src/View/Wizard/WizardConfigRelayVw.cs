/*
 * Builds the wizard step for relay configuration with the same header-content-footer layout as the
 * time-range step. It has a 200-unit explanation header, a FormConfigRelayVw form as content, and
 * an 80-unit footer with a single validate button bound to ValidCommand. Its view model receives
 * the page's Navigation and becomes the BindingContext.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using m2000bt.ViewModel.Wizard;
using m2000bt.Model;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.Model.Base;
using m2000bt.View._Base;
using m2000bt.View.FormulaireView;

namespace m2000bt.View.Wizard
{
    public class WizardConfigRelayVw : BasePageHeaderFooter
    {

        /// <summary>
        /// Private here, unlike the time-range step's public fields; CleanupPage reaches the form's
        /// view model through _viewRelayConfig.
        /// </summary>
        WizardConfigRelayVwMdl _viewmodel;
        FormConfigRelayVw _viewRelayConfig;

        public WizardConfigRelayVw()
        {
            Title = FicLangue.S_ConfigurationRelais;

            //On utilise cela sinon le contenu ne s'affiche pas quand enleve xmax xmin 
            Content = Content;

            var descriptionLayout = new StackLayout
            {
                Padding=new Thickness(10,5,10,10),
                Children={
                        new Label{
                            Text=FicLangue.WizardExplicationConfigrelais,
                            TextColor = Color.White,
                            FontSize=12,
                            HorizontalTextAlignment=TextAlignment.Start
                        },
                    }
            };

            MyButtonGray submitButton = new MyButtonGray
            {
                Image = "ic_valid_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = FicLangue.S_Valider,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            };
            submitButton.setPathsImage("ic_valid_blue_up", "ic_valid_blue_down");
            submitButton.SetBinding(Button.CommandProperty, "ValidCommand");


            // With no row definitions the grid has one implicit row; if the footer is 80 high, 10
            // top and 10 bottom padding leave about 60 for the button.
            Grid footerLayout = new Grid { Padding = new Thickness(5, 10, 5, 10), HorizontalOptions = LayoutOptions.FillAndExpand };
            footerLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            footerLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            footerLayout.Children.Add(submitButton, 0, 2, 0, 1);

            _viewRelayConfig = new FormConfigRelayVw();

            setHeaderChildren(descriptionLayout
                ,200);
            setContentChildren(_viewRelayConfig);
            setFooterChildren(footerLayout,80);

            _viewmodel = new WizardConfigRelayVwMdl(Navigation);
            BindingContext = _viewmodel;
        }

        public override void CleanupPage()
        {
            // The form's view model is cleaned before the step's own view model.
            _viewRelayConfig._viewmodel.cleanUp();
            _viewmodel.cleanUp();
        }
    }
}
