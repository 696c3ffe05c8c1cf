using m2000bt.Model.Data.MasterDetailConfiguration;
using m2000bt.Model.MasterDetailConfiguration;
using m2000bt.ViewModel._Base;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration
{
    /// <summary>
    /// modele de vue pour la liste du menu gauche
    /// </summary>
    public class MenuListVwMdl : BaseConfCentralVwMdl
    {
        #region Attributs
        /// <summary>
        /// menu ou se trouve la liste enableMenu
        /// </summary>
        public MenuListData _dataMenu;

        /// <summary>
        /// Liste du Menu
        /// </summary>
        public ObservableCollection<MyMenuItem> _listMenu;
        /// <summary>
        /// Evenement leve au changement du titre du menu
        /// </summary>
        public EventHandler isNameChanged;
        /// <summary>
        /// Visibilite du menu
        /// </summary>
        public bool _menuIsVisible;
        /// <summary>
        /// Sources d'items du Menu
        /// </summary>
        public IEnumerable _itemsSources { set; get; }
        /// <summary>
        /// Sources d'items du Menu
        /// </summary>
        public IEnumerable ItemsSources
        {
            get { return _itemsSources; }
            set
            {
                _itemsSources = value;
                RaisePropertyChanged("ItemsSources");
            }
        }
        /// <summary>
        /// commande pour cocher et decocher le titre du menu
        /// </summary>
        public Command _groupCommand { get; set; }//commande
        /// <summary>
        /// commande pour cocher et decocher le titre du menu
        /// </summary>
        public Command GroupCommand
        {
            get { return _groupCommand; }
            set
            {
                _groupCommand = value;
            }
        }
        /// <summary>
        /// Titre du Menu
        /// </summary>
        public string _nomMenu { get; set; }
        /// <summary>
        /// Titre du menu
        /// </summary>
        public string NomMenu {
            get { return _nomMenu; }
            set
            {
                _nomMenu = value;
                // The event is raised on every assignment, so a handler must be attached to
                // isNameChanged before NomMenu is set, including through setNomMenu and
                // initMenuView.
                isNameChanged(this, new EventArgs());
            }
        }
        /// <summary>
        /// Heighrequest pour dire au viewmodel quand il ferme ou ouvre le menu
        /// </summary>
        public double _heightRequest { get; set; }
        /// <summary>
        /// Heighrequest pour dire au viewmodel quand il ferme ou ouvre le menu
        /// </summary>
        public double HeightRequest
        {
            get { return _heightRequest; }
            set
            {
                _heightRequest = value;
                RaisePropertyChanged("HeightRequest");
            }
        }
        /// <summary>
        /// Visibilite du menu
        /// </summary>
        public bool MenuIsVisible
        {
            get { return _menuIsVisible; }
            set
            {
                _menuIsVisible = value;
                RaisePropertyChanged("MenuIsVisible");
            }
        }
        #endregion
        #region Constructeurs
        /// <summary>
        /// Constructeur principal du viewmodel de liste du menu
        /// </summary>
        public MenuListVwMdl()
        {
            // Menus start visible until setMenuVisibility says otherwise.
            MenuIsVisible = true;
            // GroupCommand and GroupClickCommand hold the same Command instance, so either binding
            // runs groupclicked.
            GroupClickCommand = new Command(async () => await groupclicked()); 
            GroupCommand = this.GroupClickCommand;
        }
        #endregion
        #region Methodes
        /// <summary>
        /// methode qui permet d'afficher ou non un menu sur la page Master 
        /// </summary>
        /// <param name="value">bool oui ou non pour afficher le menu</param>
        public void setMenuVisibility(bool value)
        {
            MenuIsVisible = value;
        }
        /// <summary>
        /// methode qui permet de modifier le titre du menu
        /// </summary>
        /// <param name="value">nom du titre</param> 
        public void setNomMenu(string value)
        {
            NomMenu = value;
        }
        /// <summary>
        /// methode qui initialise le viewmodel 
        /// </summary>
        /// <param name="menu">Menu qui sera affiche dans le viewmodel</param> 
        public void initMenuView(MenuListData menu)
        {
            _dataMenu = menu;
            // _currConfig must be set before this call, because the items are filtered by the
            // current central mode.
            _listMenu = _dataMenu.EnableMenu(_currConfig._generale._modeCentrale.ModeEnum);
            NomMenu = _dataMenu._nomMenu;
            // Each item takes 50 and the title adds 40. For example, 3 items give 3*50+40 = 190,
            // and an empty list still gives 40 for the title.
            HeightRequest = _listMenu.Count * 50+40;//recalcul de sa taille
            ItemsSources = _listMenu;
        }

        #endregion
        //commande associee au clic sur le titre du menu
        #region Commande
        /// <summary>
        /// Commande d'ouverture et de fermeture du sous-menu des parametres
        /// </summary>
        public Command GroupClickCommand { set; get; }
        /// <summary>
        /// Methode d'execution de la commande associee au clic sur le titre du menu
        /// </summary>
        public async Task groupclicked()
        {
            // This toggles _isMenuEnabled. initMenuView must have run first so that _dataMenu
            // exists.
            if (_dataMenu._isMenuEnabled)
            {
                _dataMenu._isMenuEnabled = false;
            }
            else
                _dataMenu._isMenuEnabled = true;

            _listMenu = null;
            // The list is rebuilt after the toggle because EnableMenu reads the new _isMenuEnabled
            // state.
            _listMenu = _dataMenu.EnableMenu(_currConfig._generale._modeCentrale.ModeEnum);
            // A new collection is assigned rather than edited in place, so the ItemsSources change
            // notification makes the view rebind.
            ItemsSources = _listMenu;
            // The height is recomputed with the same 50-per-item plus 40 rule as initMenuView, so
            // it follows the new item count.
            HeightRequest = _listMenu.Count * 50 + 40;
            await Task.Delay(1);
                        
        }   
        #endregion
    }
}
