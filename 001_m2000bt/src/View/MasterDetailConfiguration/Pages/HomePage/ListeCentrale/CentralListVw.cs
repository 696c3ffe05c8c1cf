/*
 * Grouped ListView of central items. Rows use MyCentralCell, group headers use MyCentralGroupCell,
 * and the data comes from the grouped collection of its own CentralListData.
 */
using Xamarin.Forms;
using m2000bt.Model.Data.ListeCentrale;
using System.Dynamic;

namespace m2000bt.View.MasterDetailConfiguration.Pages.HomePage.ListeCentrale
{
    public class CentralListVw : ListView
    {
        public CentralListData _data = new CentralListData();
        public CentralListVw()
        {
            SeparatorColor = Color.FromHex("#813100");
            HasUnevenRows = true;
            IsPullToRefreshEnabled = false;

            IsGroupingEnabled = true;
            // ItemsSource keeps the collection object read here. Later edits appear only if that
            // collection raises change notifications, and replacing the field later is not seen.
            ItemsSource = _data._listCentralItemGrouped;


            VerticalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = Color.Transparent;

            DataTemplate cellTemplate = new DataTemplate(typeof(MyCentralCell));

            this.ItemTemplate = (cellTemplate);

            DataTemplate GroupesCellTemplate = new DataTemplate(typeof(MyCentralGroupCell));

            this.GroupHeaderTemplate = (GroupesCellTemplate);

        }


        


    }
}
