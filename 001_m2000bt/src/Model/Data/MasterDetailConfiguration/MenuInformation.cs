/*
 * Information section of the side menu, with four fixed entries targeting ContactVw, AideVw,
 * LanguesVw and CommandesSlimPlusPageVw, the same whatever the connection mode.
 */
using m2000bt.Model.Base;
using m2000bt.Model.Constantes;
using m2000bt.Model.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuAide;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale;

namespace m2000bt.Model.Data.MasterDetailConfiguration
{
    public class MenuInformation : MenuListData
    {
        public MenuInformation(ConfCentrale_Cst.E_ModeM2000 modeCentrale)
        {
            _isMenuEnabled = true;
            _nomMenu = FicLangue.nomMenuInformationString;
            RefreshMenu(modeCentrale);
        }

        /// <summary>
        /// Clears before re-adding, so repeated calls never duplicate entries; ids run 0 to 3 in
        /// insertion order, all tagged INFORMATION.
        /// </summary>
        public override void RefreshMenu(ConfCentrale_Cst.E_ModeM2000 modeCentrale)
        {
            int i = 0;
            _menu.Clear();
                _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.ContactString, _targetType = typeof(ContactVw), _imageSource = "ic_contact", _groupMenu = "INFORMATION" });
                _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.AideString, _targetType = typeof(AideVw), _imageSource = "ic_help", _groupMenu = "INFORMATION" });
                // The entry titled with ExitString navigates to LanguesVw.
                _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.ExitString, _targetType = typeof(LanguesVw), _imageSource = "ic_edit_blue", _groupMenu = "INFORMATION" });
                _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.SlimPlusString, _targetType = typeof(CommandesSlimPlusPageVw), _imageSource = "SlimPlus05", _groupMenu = "INFORMATION" });
        }

    }
}
