/*
 * Builds the app's root master-detail page. It first stores itself in four static _masterPage
 * slots, then creates its view model and the menu page. It wires the tap and selection events of
 * all three menu lists to that view model and shows a home page inside a navigation page as the
 * detail. Master and BindingContext are assigned last, once the menu page and view model exist.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using m2000bt.ViewModel.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage;
using m2000bt.Model;
using m2000bt.ViewModel._Base;
using m2000bt.Model.Base;
using m2000bt.Model.ObjetModifie;

namespace m2000bt.View.MasterDetailConfiguration
{
     public class MasterDetailPageVw : MasterDetailPage 
    {
        MenuPageVw _menuPage;
        MasterDetailPageVwMdl _viewModel;

        public MasterDetailPageVw()
		{

            // Runs before the view model and menu page are constructed, so any code they run
            // during construction already finds this page in the static slots.
            InitMasterPageStaticVar();

            _viewModel = new MasterDetailPageVwMdl(this);
            
            //initialize menu page
            _menuPage = new MenuPageVw();

             // All three menu lists share one pair of handlers on the same view model.
             _menuPage._HomeMenu.ItemTapped += _viewModel.Handle_ItemTapped;
             _menuPage._HomeMenu.ItemSelected += _viewModel.Handle_ItemSelected;
             _menuPage._cMenu.ItemTapped += _viewModel.Handle_ItemTapped;
             _menuPage._cMenu.ItemSelected += _viewModel.Handle_ItemSelected;
             _menuPage._iMenu.ItemTapped += _viewModel.Handle_ItemTapped;
             _menuPage._iMenu.ItemSelected += _viewModel.Handle_ItemSelected;

             Detail = new MyAppNavigationPage(new HomePageVw())
             {
                 BarBackgroundColor = Color.FromHex("#204474")
             };

            //Set the Master of the MasterDetailPage
            Master = _menuPage;

            BindingContext = _viewModel;
        }

        public void InitMasterPageStaticVar()
        {
            BaseMenuVwMdl._masterPage = this;
            BaseConfCentralVwMdl._masterPage = this;
            BaseMenu._masterPage = this;
            BaseConfigCentrale._masterPage = this;
        }
    }
}
