/*
 * Provides the first wizard step: a general-configuration page built on BasePageHeaderFooter. A
 * short explanation goes in the header, two form views go in the scrolling body, and a single
 * "next" button sits in the footer. The page's own WizardConfigGeneraleVwMdl drives the button,
 * while each form view keeps its own view model. CleanupPage passes cleanup to both form view
 * models and then to the page's own.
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
    public class WizardConfigGeneraleVw : BasePageHeaderFooter
    {

        /// <summary>
        /// This view model is the page's BindingContext. The two form views below keep separate
        /// view models, which CleanupPage reaches through their _viewmodel fields.
        /// </summary>
        WizardConfigGeneraleVwMdl _viewmodel;
        FormConfigGeneraleVw _viewgenerale;
        FormConfigUserAdminVw _viewUserAdmin;

        public WizardConfigGeneraleVw()
        {
            Title = FicLangue.S_ConfigurationGenerale;
            base.Content = base.Content;

            StackLayout button_StackLayout = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 10),
                Children =
                {
                    new MyLabelAlignLeft
                    {
                        Text = FicLangue.WizardExplicationConfigGenerale,
                        TextColor = Color.White,
                        FontSize = 12,
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                   
                   
                }

            };

            // With the image placed on the right at spacing 0, the arrow-like icon follows the
            // label text.
            MyButtonGray next =  new MyButtonGray
            {
                Image = "ic_valid_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = FicLangue.S_Suivant,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0),
            };
            next.setPathsImage("ic_valid_blue_up", "ic_valid_blue_down");
            next.SetBinding(Button.CommandProperty, "ValidCommand");
            // The next button's visibility, not just its enabled state, follows
            // IsValidButtonEnabled.
            next.SetBinding(IsVisibleProperty, "IsValidButtonEnabled");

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

            // Column 0 to 2 and row 0 to 1 make the button span both star columns, the full footer
            // width.
            buttons_GridLayout.Children.Add(next, 0, 2, 0, 1);

            // The view model is created before the forms and the layout, so it already exists when
            // IsFormulaireEnable is set further down.
            _viewmodel = new WizardConfigGeneraleVwMdl(this.Navigation);

            StackLayout contentlayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Spacing = 0,
                Padding = 0
            };

            // The general form goes first and the admin-user form second; both sit in one
            // StackLayout that the base class wraps in a ScrollView.
            _viewgenerale = new FormConfigGeneraleVw();
            contentlayout.Children.Add(_viewgenerale);
            _viewUserAdmin = new FormConfigUserAdminVw();
            contentlayout.Children.Add(_viewUserAdmin);

            // The header row becomes a fixed 210 units high, which leaves room for the explanation
            // text. The footer becomes 80, replacing the base default of 90.
            this.setHeaderChildren(button_StackLayout, 210);
            this.setContentChildren(contentlayout);
            this.setFooterChildren(buttons_GridLayout, 80);

            // This is set before the view model becomes the BindingContext, so bindings read the
            // form as disabled from the start.
            _viewmodel.IsFormulaireEnable = false;

            this.BindingContext = _viewmodel;
        }

        /// <summary>
        /// Runs both forms' view-model cleanups first, then the page's own; note the two form view
        /// models use differently cased method names.
        /// </summary>
        public override void CleanupPage()
        {
            _viewgenerale._viewmodel.cleanUp();
            _viewUserAdmin._viewmodel.CleanUp();
            _viewmodel.cleanUp();
        }
        
    }
}
