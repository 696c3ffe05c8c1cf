/*
 * Lists the ListSessionUsers items of GestionUsersPortableVwMdl with MyPlageHoraireCell, sends
 * item selection to that view model's Handle_selectedItem, and fills the footer with an empty
 * padded stack.
 */
using Xamarin.Forms;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.Model;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires;
using m2000bt.UILib;
using m2000bt.View._Base;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    public class GestionUsersPortableVw : BasePageFooter
    {
        public GestionUsersPortableVw()
        {
            Title = FicLangue.S_Question71;

            Content = Content;
                // RecycleElement reuses cell instances while scrolling, so each MyPlageHoraireCell
                // has to redraw from whichever item becomes its BindingContext.
                ListView list = new ListView(ListViewCachingStrategy.RecycleElement) { SeparatorColor = Color.FromHex("#813100"), BackgroundColor = Color.FromHex("#F6F9FD"), HasUnevenRows = true, IsPullToRefreshEnabled = false, IsGroupingEnabled = false };
                list.SetBinding(ListView.ItemsSourceProperty, "ListSessionUsers");
                list.ItemTemplate = new DataTemplate(typeof(MyPlageHoraireCell));
            setContentChildren(list);

            StackLayout mainlayout = new StackLayout() { Padding = new Thickness(20, 10, 20, 5) };

                setFooterChildren(mainlayout, 20);

            GestionUsersPortableVwMdl viewmodel = new GestionUsersPortableVwMdl(Navigation);
            // Selection reaches the view model through this event subscription, not through a
            // bound command.
            list.ItemSelected += viewmodel.Handle_selectedItem;
            BindingContext = viewmodel;
        }
    }
}
