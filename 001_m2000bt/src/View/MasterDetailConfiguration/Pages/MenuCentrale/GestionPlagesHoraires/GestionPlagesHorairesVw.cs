/*
 * Lists the configured time ranges, one MyPlageHoraireCell per item of the view model's
 * ListPlagesHoraires. The footer holds only a padded empty stack. Tapping an item is passed
 * directly to the view model's Handle_selectedItem, and that same view model becomes
 * BindingContext.
 */
#region using
using Xamarin.Forms;
using m2000bt.View;
using m2000bt.UILib;
using m2000bt.Model;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires;
using m2000bt.View._Base;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires;
#endregion

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires
{
    /// <summary>
    /// Page de la liste des plages horaires
    /// </summary>
    public class GestionPlagesHorairesVw : BasePageFooter
    {
        #region constructeur

        /// <summary>
        /// constructeur
        /// </summary>
        public GestionPlagesHorairesVw()
        {
            #region list
            Title = FicLangue.S_Question41;
            Content = Content;
            // Pull to refresh and grouping are turned off, so the list is one flat group that
            // changes only when the bound collection changes.
            ListView lListPlagesHoraires = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorColor = Xamarin.Forms.Color.FromHex("#813100"),
                BackgroundColor = Xamarin.Forms.Color.FromHex("#F6F9FD"),
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false,
                IsGroupingEnabled = false,
            };
            lListPlagesHoraires.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ListPlagesHoraires");
            DataTemplate lDT = new DataTemplate(typeof(MyPlageHoraireCell));
            lListPlagesHoraires.ItemTemplate = lDT;
            setContentChildren(lListPlagesHoraires);
            #endregion list

            #region Buttons
            StackLayout lStk = new StackLayout()
            {
                Padding = new Thickness(20, 10, 20, 5),
            };

            // The footer stack has no children, so the footer area holds just its padding.
            setFooterChildren(lStk, 20);
            #endregion Buttons
            // The view model lives only in this local variable; after the constructor the page
            // reaches it only through BindingContext and the ItemSelected subscription.
            GestionPlagesHorairesVwMdl lViewmodel = new GestionPlagesHorairesVwMdl(Navigation);
            lListPlagesHoraires.ItemSelected += lViewmodel.Handle_selectedItem;
            BindingContext = lViewmodel;
        }
        #endregion constructeur
    }
}
