/*
 * Builds the entries of the central-unit menu, filtered by the connection mode passed in and by
 * the rights of the session user held in the base class. The constructor fills the menu once, and
 * RefreshMenu rebuilds it from scratch whenever it is called. Six feature entries are checked
 * through utilisateur_a_droit, which asks the session user's flag status. Two further entries
 * depend on the user's type instead, and a disconnect entry closes the list.
 */
using m2000bt.Model.Base;
using m2000bt.Model.Constantes;
using m2000bt.Model.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionConfigCentrale;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionHistorique;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using System;

namespace m2000bt.Model.Data.MasterDetailConfiguration
{
    public class MenuCentrale : MenuListData
    {
        /// <summary>
        /// True when the session user's flag for the given right bit is set.
        /// </summary>
        bool utilisateur_a_droit(byte bititem)
        {
            return (_sessionUser.checkflagstatus(bititem))? true : false;
        }

        public MenuCentrale(ConfCentrale_Cst.E_ModeM2000 modeCentrale)
        {
            _isMenuEnabled = true;
            _nomMenu = FicLangue.nomMenuCentraleString;
            RefreshMenu(modeCentrale);
        }

        /// <summary>
        /// Ids are handed out in order of addition, so they mark position rather than a fixed
        /// feature; a user without the relay-activation right gets the user-management entry as id
        /// 0.
        /// </summary>
        public override void RefreshMenu(ConfCentrale_Cst.E_ModeM2000 modeCentrale)
        {
            int i = 0;
            _menu.Clear();

            // The six right-gated entries appear only in NOT_CONNECTED or MASTER mode; in any
            // other mode the menu holds at most the two administrator entries and the disconnect
            // entry.
            if ((modeCentrale == ConfCentrale_Cst.E_ModeM2000.NOT_CONNECTED) || (modeCentrale == ConfCentrale_Cst.E_ModeM2000.MASTER))
            {
                if (utilisateur_a_droit(ConfSession_Cst.RELAYACTIVATIONFLAG))
                    _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.CommandString, _targetType = typeof(CommandesVw), _imageSource = "ic_commandes", _groupMenu = "CENTRALE" });

                if (utilisateur_a_droit(ConfSession_Cst.USERMANAGEMENTFLAG))
                    _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.GestionUserString, _targetType = typeof(GestionBddCentralUsersVw), _imageSource = "ic_user_blue_up", _groupMenu = "CENTRALE" });


                if (utilisateur_a_droit(ConfSession_Cst.BACKUPFLAG))
                    _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.BackUpString, _targetType = typeof(GererBddVw), _imageSource = "ic_save_blue_up", _groupMenu = "CENTRALE" });


                if (utilisateur_a_droit(ConfSession_Cst.GROUPMANAGEMENTFLAG))
                    _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.GestionGroupesUsersCentraleString, _targetType = typeof(GestionGroupesBddVw), _imageSource = "ic_group_blue_up", _groupMenu = "CENTRALE" });


                if (utilisateur_a_droit(ConfSession_Cst.BACKUPLOGFLAG))
                    _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.HistoriqueString, _targetType = typeof(GestionHistoriqueVw), _imageSource = "ic_historique", _groupMenu = "CENTRALE" });

                if (utilisateur_a_droit(ConfSession_Cst.TIMESLOTMANAGEMENTFLAG))
                    _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.PlageHoraireString, _targetType = typeof(GestionGlobalePlagesHorairesVw), _imageSource = "ic_plagehoraire", _groupMenu = "CENTRALE" });
            }

            // Administrators and super-administrators get the central configuration entry in every
            // mode, and the next block adds a second entry for the same two user types.
            if ((_sessionUser._type == ConstSession.Type.ADMINISTRATEUR) ||
                (_sessionUser._type == ConstSession.Type.SUPERADMINISTRATEUR))
                _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.ConfigCentraleTitre, _targetType = typeof(GestionConfigCentraleVw), _imageSource = "ic_configuration", _groupMenu = "CENTRALE"});

                /////Fonction cachée
            if ( (_sessionUser._type == ConstSession.Type.ADMINISTRATEUR) ||
                 (_sessionUser._type == ConstSession.Type.SUPERADMINISTRATEUR))
                 _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.S_Question71, _targetType = typeof(GestionUsersPortableVw), _imageSource = "ic_user_blue_up", _groupMenu = "CENTRALE" });

            // Added unconditionally and always last, leading to the home page; with no rights and
            // a non-administrator user it is the only entry, with id 0.
            _menu.Add(new MyMenuItem() { _id = i++, _title = FicLangue.DeconnexionString, _targetType = typeof(View.MasterDetailConfiguration.Pages.HomePage.HomePageVw), _imageSource = "ic_disconnect", _groupMenu = "CENTRALE" });
        }
    }
}
