/*
 * Turns a flat list of scanned BLE devices into groups for display, keyed by each item's localized
 * first-connection label. RefreshData sorts the items by signal strength and groups them with LINQ
 * into Grouping collections, then replaces _listCentralItemGrouped. MyCentralItem supplies both
 * the sort value and the grouping key.
 */
using Plugin.BLE.Abstractions.Contracts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace m2000bt.Model.Data.ListeCentrale
{
    public class CentralListData
    {
        /// <summary>
        /// Observable collection tagged with a group key; the constructor copies the given items
        /// into it.
        /// </summary>
        public class Grouping<K, T> : ObservableCollection<T>
        {
            public K Key { get; private set; }

            public Grouping(K key, IEnumerable<T> items)
            {
                Key = key;
                foreach (var item in items)
                    this.Items.Add(item);
            }
        }

        // Pas utilisé pour le moment !!!
        public int _delayTickCount;
        public ObservableCollection<Grouping<string, MyCentralItem>> _listCentralItemGrouped { get; set; }

        public CentralListData()
        {
            _delayTickCount = 0;
        }

        /// <summary>
        /// GroupBy keeps the sorted order, so each group lists devices strongest RSSI first, and
        /// the group holding the strongest device comes first. Each call assigns a new collection
        /// instead of updating the previous one.
        /// </summary>
        public async Task RefreshData(ObservableCollection<MyCentralItem> list)
        {
            _listCentralItemGrouped = null;
            var listEnGroup = from item in list
                              orderby item._devRssi descending
                              group item by item.firstConnexionToString() into itemGroup
                              select new Grouping<string, MyCentralItem>(itemGroup.Key, itemGroup);

            _listCentralItemGrouped = new ObservableCollection<Grouping<string, MyCentralItem>>(listEnGroup);
            await Task.Delay(1);
        }
    }


    public class MyCentralItem
    {
        public string _nom { get; set; }
        public string _addrMac { get; set; }
        public string _valsignalpuissancestr { get; set; }
        public int _devRssi;
        public string _iphoneMac { get; set; }
        public bool _isFirstConnexion { get; set; }
        public IDevice _device;
        /// <summary>
        /// Supplies the grouping key used by RefreshData: true gives
        /// GroupListCentraleNonInitString, false gives GroupListCentraleInitString.
        /// </summary>
        public string firstConnexionToString()
        {
            return _isFirstConnexion ? FicLangue.GroupListCentraleNonInitString : FicLangue.GroupListCentraleInitString;
        }
    }
}
