/*
 * Builds a page whose body is a FormConfigGroupesVw form and whose footer holds a single validate
 * button. Both are bound to a ManageGroupVwMdl that is created from this page's Navigation and the
 * mode string passed in. The form's visibility follows IsViewShow. The button's command follows
 * ValidCommand and its visibility follows IsValidButtonEnabled. CleanupPage cleans up the form's
 * own view model first and then the page's.
 */
using Xamarin.Forms;
using m2000bt.Model;
using m2000bt.ViewModel._Base;
using m2000bt.View._Base;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes;
using m2000bt.View.FormulaireView;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionHistorique;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires;
using m2000bt.UILib.Control;
using m2000bt.UILib.Renderer.ButtonType;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes
{
    public class ManageGroupVw : BasePageFooter
    {

        #region stock
        ManageGroupVwMdl _viewmodel;
        FormConfigGroupesVw _viewShow;

        #endregion



        /// <summary>
        /// The page does not read mode itself; it is passed unchanged to the view model.
        /// </summary>
        public ManageGroupVw(string mode)
        {
            Title = FicLangue.S_GestionGroupes;
            Content = Content;


            MyButtonGray _addValidButton = new MyButtonGray()
            {
                BackgroundColor = Color.DarkGray,

                Text = FicLangue.S_Valider,

                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            }; _addValidButton.SetBinding(Button.CommandProperty, "ValidCommand");
            // The button is shown or hidden by the view model rather than disabled.
            _addValidButton.SetBinding(IsVisibleProperty, "IsValidButtonEnabled");
            _addValidButton.setPathsImage("ic_valid_blue_up", "ic_valid_blue_down");


            Grid _bottomgrid = new Grid()
            {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand

            };
            _bottomgrid.ColumnDefinitions.Add(
              new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _bottomgrid.ColumnDefinitions.Add(
              new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Columns 0 to 2 span both equal star columns, so the single button fills the footer's
            // width.
            _bottomgrid.Children.Add(_addValidButton, 0, 2, 0, 1);



            StackLayout _contentview = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            _viewShow = new FormConfigGroupesVw();
            _viewShow.SetBinding(IsVisibleProperty, "IsViewShow");


            _contentview.Children.Add(_viewShow);

            setContentChildren(_contentview);
            setFooterChildren(_bottomgrid, 80);



            // Created after the layout is built; the bindings above resolve once the next line
            // sets the context.
            _viewmodel = new ManageGroupVwMdl(Navigation, mode);
            BindingContext = _viewmodel;
        }

        public override void CleanupPage()
        {
            // Reaches the form's view model through its public field; the form's view model is
            // cleaned up before the page's own.
            _viewShow._viewmodel.cleanUp();
            _viewmodel.cleanUp();
        }
    }
}
