/*
 * Builds the general settings tab of the central configuration. Two embedded forms are stacked in
 * the content area, and a footer holds three buttons whose commands are bound by name to
 * ConfigGeneraleVwMdl. The view model is created from the page's Navigation and becomes the
 * BindingContext only at the end, after every path binding has been declared. CleanupPage releases
 * the two forms' view models first and the page's own view model last.
 */
using m2000bt.View._Base;
using m2000bt.View.FormulaireView;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionConfigCentrale;

using Xamarin.Forms;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionConfigCentrale
{
    public class ConfigGeneraleVw : BasePageFooter 
    {
        private ConfigGeneraleVwMdl _viewmodel;
        private FormConfigGeneraleVw _viewgenerale;
        private FormConfigUserAdminVw _viewUserAdmin;

        public ConfigGeneraleVw()
        {
            base.Content = Content;
            // The title labels this page's tab in the parent tab bar. The tab icon is set only
            // when running on iOS; other platforms get the title alone.
            Title = Model.FicLangue.S_Generale;
            if (Device.RuntimePlatform == "iOS")
            {
                base.Icon = Model.FicLangue.S_img_Generale;
            }

            // The validation button has its image to the right of its text. Its command and its
            // visibility are both bound by path, so the button is shown only while the view
            // model's IsValidButtonEnabled is true.
            UILib.Renderer.ButtonType.MyButtonGray _buttonBas = new UILib.Renderer.ButtonType.MyButtonGray
            {
                Image = "ic_valid_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = Model.FicLangue.S_Valider,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            }; 
            _buttonBas.setPathsImage ( "ic_valid_blue_up" , "ic_valid_blue_down" );
            _buttonBas.SetBinding(Button.CommandProperty, "ValidCommand");
            _buttonBas.SetBinding(Button.IsVisibleProperty, "IsValidButtonEnabled");

            // The reset button is centred, at the width given by App.ScreenWidth80percent, with
            // dark red text. Its command comes from ResetM2000Command on the view model.
            UILib.Renderer.ButtonType.MyButtonGray _ButtonReset = new UILib.Renderer.ButtonType.MyButtonGray
            {
                Image = "ic_reset_red_up.png",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                Text = Model.FicLangue.S_ResetUsineM2000,
                TextColor =Color.FromHex("#810F0D") ,
                WidthRequest = App.ScreenWidth80percent,
            };
            _ButtonReset.setPathsImage("ic_reset_red_up", "ic_reset_red_down");
            _ButtonReset.SetBinding(Button.CommandProperty, "ResetM2000Command");

            // Same style as the reset button, but it runs ClearLogCommand.
            UILib.Renderer.ButtonType.MyButtonGray _ButtonLog = new UILib.Renderer.ButtonType.MyButtonGray
            {
                Image = "ic_delet_blue_up.png",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                Text = Model.FicLangue.S_Question49,
                TextColor = Color.FromHex("#810F0D"),
                WidthRequest = App.ScreenWidth80percent,
            };
            _ButtonLog.setPathsImage("ic_delet_blue_up", "ic_delet_blue_down");
            _ButtonLog.SetBinding(Button.CommandProperty, "ClearLogCommand");

            // The footer grid has two 65-unit rows plus 10 units of top and 10 of bottom padding:
            // 65 + 65 + 10 + 10 = 150. This matches the height passed to setFooterChildren below.
            Grid grdBas = new Grid
            {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height =new GridLength (65 , GridUnitType.Absolute) } ,
                    new RowDefinition { Height =new GridLength (65 , GridUnitType.Absolute) } ,
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width =new GridLength (1, GridUnitType.Star) } ,
                    new ColumnDefinition { Width =new GridLength (1, GridUnitType.Star) 
                }
                }
            };

            // Arguments are left, right, top and bottom. Reset fills column 0 of row 0 and the log
            // button fills column 1 of row 0. Validation spans columns 0 to 2 on row 1, so it
            // takes the full footer width.
            grdBas.Children.Add(_ButtonReset, 0, 1, 0, 1);
            grdBas.Children.Add(_ButtonLog, 1, 2, 0, 1);
            grdBas.Children.Add(_buttonBas, 0, 2, 1, 2);

            // Built here with this page's Navigation, but it is not assigned as BindingContext
            // until the last line of the constructor.
            _viewmodel = new ConfigGeneraleVwMdl(Navigation);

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

            // The general form is added first, so it sits above the user admin form in the content
            // stack.
            _viewgenerale = new FormConfigGeneraleVw();
            stackBase.Children.Add(_viewgenerale);

            _viewUserAdmin = new FormConfigUserAdminVw();
            stackBase.Children.Add(_viewUserAdmin);
             
            setContentChildren(stackBase);
            setFooterChildren(grdBas ,150 );
            // Assigned after every SetBinding call, so the footer buttons' path bindings resolve
            // against this view model from this point on.
            BindingContext = _viewmodel;
        }

        /// <summary>
        /// Each child form's view model is reached through its _viewmodel field and cleaned before
        /// the page's own view model.
        /// </summary>
        public override void CleanupPage()
        {
            _viewgenerale._viewmodel.cleanUp() ;
            _viewUserAdmin._viewmodel.CleanUp();
            _viewmodel.cleanUp();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the hardware back button does not
        /// leave this tab.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
          return true  ;
        }
    }
}
