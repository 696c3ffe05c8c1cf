/*
 * Home section of the side menu, holding a single entry that opens the home page.
 */
using m2000bt.Model.Constantes;
using m2000bt.Model.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage;

namespace m2000bt.Model.Data.MasterDetailConfiguration
{
    class MenuHome : MenuListData
    {
        public MenuHome(ConfCentrale_Cst.E_ModeM2000 modeCentrale)
        {
            _isMenuEnabled = true;
            RefreshMenu(modeCentrale);
        }

        /// <summary>
        /// Clears and rebuilds the list with one entry, id 0 in group HOME, whatever mode is passed
        /// in.
        /// </summary>
        public override void RefreshMenu(ConfCentrale_Cst.E_ModeM2000 modeCentrale)
        {
            int i = 0;
            _menu.Clear();
                _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.AccueilTitre, _targetType = typeof(HomePageVw), _imageSource = "ic_home", _groupMenu = "HOME" });
        }
    }
}
