/*
 * Shows the view model's ListPlagesHoraires in the base page's content area, drawing each item
 * with MyPlageHoraireCell, and places an empty padded layout in the footer. A
 * GestionBddFileListVwMdl handles item selection and serves as the BindingContext.
 */
using Xamarin.Forms;
using m2000bt.Model.ObjetModifie;
using m2000bt.Model;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.View._Base;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    public class GestionBddFileListVw : BasePageFooter
    {
        public GestionBddFileListVw()
        {
            Title = "Gestion des plages horaires";

            Content = Content;
            // RecycleElement reuses cell instances while scrolling, so MyPlageHoraireCell has to
            // refresh its display from each new BindingContext instead of keeping per-item state.
            var _listviewbddlist = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorColor = Color.FromHex("#813100"),
                BackgroundColor = Color.FromHex("#F6F9FD"),
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false,
                IsGroupingEnabled = false,
            };
            _listviewbddlist.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ListPlagesHoraires");
            var dt = new DataTemplate(typeof(MyPlageHoraireCell));
            _listviewbddlist.ItemTemplate = dt;

            setContentChildren(_listviewbddlist);

            var layout = new StackLayout
            {
                Padding = new Thickness(20, 10, 20, 5)
            };
            setFooterChildren(layout, 20);

            var _viewmodel = new GestionBddFileListVwMdl(Navigation);
            // The selection handler is attached before BindingContext is set, so it is active by
            // the time the list fills.
            _listviewbddlist.ItemSelected += _viewmodel.Handle_selectedItem;
            BindingContext = _viewmodel;
        }




    }
}
