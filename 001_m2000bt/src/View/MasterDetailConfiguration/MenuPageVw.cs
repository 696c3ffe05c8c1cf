/*
 * Builds the menu page used as the master. A title block bound to NomCentrale sits above a
 * scrollable stack that holds three MenuListVw lists. After the layout is built, the page hands
 * each list's own view model to a MenuPageVwMdl, asks it to refresh the menus, and makes it the
 * page's BindingContext. The three lists stay public so the master-detail page can attach its tap
 * and selection handlers to them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using m2000bt.Model;
using m2000bt.Model.Base;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.ViewModel.MasterDetailConfiguration;

namespace m2000bt.View.MasterDetailConfiguration
{
    public class MenuPageVw : ContentPage
    {
        public MenuListVw _HomeMenu { get; set; }
        public MenuListVw _cMenu { get; set; }
        public MenuListVw _iMenu { get; set; }
        public MenuPageVw()
        {
            Title = "menu";
            BackgroundColor = Color.FromHex("#F6F9FD");

            _HomeMenu = new MenuListVw();
            // Clearing both Header and HeaderTemplate leaves the home list without a group header,
            // unlike the other two lists.
            _HomeMenu.Header = null;
            _HomeMenu.HeaderTemplate = null;
            _HomeMenu.HeightRequest = 50;

            _cMenu = new MenuListVw();

            _iMenu = new MenuListVw();

            MenuTitleVw titleLogoAndName = new MenuTitleVw();
            titleLogoAndName.SetBinding(MenuTitleVw.TitleTextProperty,"NomCentrale");

            StackLayout root = new StackLayout()
            {
                Spacing=0
            };
            root.Padding = 0;
            root.Children.Add(titleLogoAndName);

            StackLayout navig = new StackLayout()
            {
                Spacing = 0
            };
            navig.Padding = 0;

            navig.Children.Add(_HomeMenu);
            navig.Children.Add(_cMenu);
            navig.Children.Add(_iMenu);

            ScrollView scrollviewMenu = new ScrollView
            {
                Content = navig
            };
            
            root.Children.Add(scrollviewMenu);

            Content = root;

            var _menuPageViewModel = new MenuPageVwMdl();

            _menuPageViewModel._hMenuVmodel = _HomeMenu._viewModel;
            _menuPageViewModel._cMenuVmodel = _cMenu._viewModel;
            _menuPageViewModel._iMenuVmodel = _iMenu._viewModel;

            _menuPageViewModel.MenuPageRefreshMenus();

            BindingContext = _menuPageViewModel;

        }
        
         
    }
}
