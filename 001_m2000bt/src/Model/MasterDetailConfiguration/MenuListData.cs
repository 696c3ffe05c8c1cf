/*
 * Base for a menu whose entries depend on the controller mode. EnableMenu lets a subclass refresh
 * its items and enabled flag through RefreshMenu, then returns a fresh collection holding the
 * items, or an empty one when the menu is disabled.
 */
using m2000bt.Model.Base;
using m2000bt.Model.Data;
using m2000bt.Model.Data.MasterDetailConfiguration;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using static m2000bt.Model.Constantes.ConfCentrale_Cst;

namespace m2000bt.Model.MasterDetailConfiguration
{
    public class MenuListData : BaseMenu
    {
        public ObservableCollection<MyMenuItem> _menu = new ObservableCollection<MyMenuItem>();

        public bool _isMenuEnabled;
        public string _nomMenu;
        public MenuListData()
        {

        }
        /// <summary>
        /// Does nothing here, so a plain MenuListData keeps _isMenuEnabled false and EnableMenu
        /// returns an empty list.
        /// </summary>
        public virtual void RefreshMenu(E_ModeM2000 modeCentrale)
        {

        }
        public ObservableCollection<MyMenuItem> EnableMenu(E_ModeM2000 modeCentrale)
        {
            ObservableCollection<MyMenuItem> listMenu = new ObservableCollection<MyMenuItem>();
            RefreshMenu(modeCentrale);
            if (_isMenuEnabled == true)
            {
                AddRange(_menu, listMenu);

            }
            return listMenu;
        }

        public void AddRange(IEnumerable<MyMenuItem> range, ObservableCollection<MyMenuItem> list)
        {
            foreach (var value in range)
            {
                list.Add(value);
            }
        }

        public void RemoveRange(IEnumerable<MyMenuItem> range, ObservableCollection<MyMenuItem> list)
        {
            foreach (var value in range)
            {
                // Removes the first equal item each time; values not in the list are skipped.
                list.Remove(value);
            }
        }

    }
}
