using m2000bt.Model.Base;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.Data.MasterDetailConfiguration;
using m2000bt.Model.ObjetModifie;
using m2000bt.View._Base;
using m2000bt.View.Wizard;
using m2000bt.ViewModel._Base;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration
{
    /// <summary>
    /// Viewmodel du masterpage
    /// </summary>
    public class MenuPageVwMdl : BaseConfCentralVwMdl
    {
        //variable pour l'affichage de la target type des menus ne doivent pas etre bind
        #region Attributs
        /// <summary>
        /// viewmodel pour le menu de l'accueil
        /// </summary>
        public MenuListVwMdl _hMenuVmodel;
        /// <summary>
        /// viewmodel pour le menu de la centrale
        /// </summary>
        public MenuListVwMdl _cMenuVmodel;
        /// <summary>
        /// viewmodel pour le menu d'informations
        /// </summary>
        public MenuListVwMdl _iMenuVmodel;
        /// <summary>
        /// visibiliter du menu central
        /// </summary>
        public bool _cMenuIsVisible;
        /// <summary>
        /// visibilite du menu central
        /// </summary>
        public bool cMenuIsVisible
        {
            get { return _cMenuIsVisible; }
            set
            {
                _cMenuIsVisible = value;
                // The setter forwards to _cMenuVmodel, so that view model must be assigned before
                // cMenuIsVisible is set. The constructor does not create it.
                _cMenuVmodel.setMenuVisibility(value);
                RaisePropertyChanged("cMenuIsVisible");
            }
        }
        /// <summary>
        /// Nom de la centrale connectee
        /// </summary>
        public string _nomCentrale;
        /// <summary>
        /// Nom de la centrale connectee
        /// </summary>
        public string NomCentrale
        {
            get
            {
                return _nomCentrale;
            }
            set
            {
                _nomCentrale = value;
                RaisePropertyChanged("NomCentrale");
            }
        }
        #endregion
        #region Contructeurs
        //definition des parametres du masterpage
        public MenuPageVwMdl()
        {
            // From here on, every change in session status reshows or hides the menus.
            _sessionUser.IsSessionStatusChanged += GestionAffichageMenus;
        }
        #endregion
        #region Methodes

        /// <summary>
        /// methode qui initialise les differents viewmodels des differents menus
        /// </summary>
        public void MenuPageRefreshMenus()
        {
            // The central menu is shown only while a session is active.
            if (_sessionUser._isSessionActive == true)
            {
                cMenuIsVisible = true;
            }
            else
                cMenuIsVisible = false;

            // All three menus are rebuilt for the current central mode, so _hMenuVmodel,
            // _cMenuVmodel and _iMenuVmodel must all be assigned before this runs.
            var hmenu = new MenuHome(_currConfig._generale._modeCentrale.ModeEnum);
            _hMenuVmodel.initMenuView(hmenu);
            var cmenu = new MenuCentrale(_currConfig._generale._modeCentrale.ModeEnum);
            _cMenuVmodel.initMenuView(cmenu);
            var imenu = new MenuInformation(_currConfig._generale._modeCentrale.ModeEnum);
            _iMenuVmodel.initMenuView(imenu);
        }

        /// <summary>
        /// Methode qui affiche sous certaines conditions les menus
        /// </summary>        
        public void GestionAffichageMenus(
            object sender,
            EventArgs ev)
        {
            // The sender must be a SessionUser; any other sender makes the cast yield null.
            if ((sender as SessionUser)._isSessionActive == true)
            {
                MenuPageRefreshMenus();
                cMenuIsVisible = true;
                // The central's name is taken from the configuration only once the session is
                // active.
                NomCentrale = _currConfig._generale._nom;
            }
            else
            {
                cMenuIsVisible = false;
                // The displayed name is cleared when the session ends.
                NomCentrale = "";
            }
        }
        #endregion
    }
}
