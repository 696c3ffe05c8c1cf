/*
 * Provides the group-configuration wizard step on BasePageHeaderFooter, laid out like the general
 * step: explanatory text in the header, the group form in the scrolling body and a full-width
 * validate button in the footer. Unlike that step, the button has no visibility binding, so it
 * stays visible. The page view model is created after the layout and only serves as the
 * BindingContext. CleanupPage cleans the form's view model and then the page's own.
 */
using m2000bt.Model;
using m2000bt.UILib.Control;
using m2000bt.View._Base;
using m2000bt.View.FormulaireView;
using m2000bt.ViewModel.Wizard;
using m2000bt.UILib.Renderer.ButtonType;
using Xamarin.Forms;

namespace m2000bt.View.Wizard
{
	public class WizardConfigGroupesVw : BasePageHeaderFooter
	{
        WizardConfigGroupesVwMdl _viewmodel;
        /// <summary>
        /// The form view has its own view model, which CleanupPage reaches through its _viewmodel
        /// field.
        /// </summary>
        FormConfigGroupesVw _viewFormGroup;

        public WizardConfigGroupesVw()
		{
            
            Title = FicLangue.S_ConfigurationGroupe;
            base.Content = base.Content;

            StackLayout button_StackLayout = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 10),
                Children =
                {
                    new MyLabelAlignLeft
                    {
                        Text = FicLangue.WizardExplicationConfigGroupe,
                        TextColor = Color.White,
                        FontSize = 12,
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                }

            };

            MyButtonGray valider = new MyButtonGray
            {
                Image = "ic_valid_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = FicLangue.S_Valider,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0),
            };
            // The first path is the normal-state image and the second the pressed-state one.
            valider.setPathsImage("ic_valid_blue_up", "ic_valid_blue_down");
            valider.SetBinding(Button.CommandProperty, "ValidCommand");

            Grid buttons_GridLayout = new Grid
            {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                }
            };

            // Column 0 to 2 and row 0 to 1 make the button span both star columns of the footer.
            buttons_GridLayout.Children.Add(valider, 0, 2, 0, 1);

            StackLayout contentlayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Spacing = 0,
                Padding = 0
            };

            _viewFormGroup = new FormConfigGroupesVw();
            contentlayout.Children.Add(_viewFormGroup);


            // The header is fixed at 180 units, shorter than the 210 of the general step because
            // the explanation is shorter. The footer is 80.
            this.setHeaderChildren(button_StackLayout, 180);
            this.setContentChildren(contentlayout);
            setFooterChildren(buttons_GridLayout, 80);
            // Creating the view model this late is fine because nothing reads it before the
            // BindingContext is set on the next line.
            _viewmodel = new WizardConfigGroupesVwMdl(this.Navigation);
            this.BindingContext = _viewmodel;
        }

        public override void CleanupPage()
        {
            // The form's view model is cleaned first, then the page's own.
            _viewFormGroup._viewmodel.cleanUp();
            _viewmodel.cleanUp();
        }

     

        
    }
}
