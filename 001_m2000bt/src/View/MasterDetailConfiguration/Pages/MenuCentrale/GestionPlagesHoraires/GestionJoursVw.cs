/*
 * Shows a list of dates for one kind of day list, with an add button in the footer. The title and
 * a type string come from the caller, and the type goes unchanged into GestionJoursVwMdl. The page
 * hooks list selection straight to the view model's handler, and cleanUp hands teardown on to that
 * same view model.
 */
#region using
using Xamarin.Forms;
using m2000bt.View;
using m2000bt.UILib;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.Model;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires;
using m2000bt.View._Base;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires;
#endregion

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires
{
    /// <summary>
    /// Page de gestion d'une liste de jours
    /// </summary>
    public class GestionJoursVw : BasePageFooter
    {
        #region propriétés
        /// <summary>
        /// Assigned in the constructor, so cleanUp can use it after construction.
        /// </summary>
        public GestionJoursVwMdl _viewmodel;
        #endregion propriétés

        #region constructeur

        /// <summary>
        /// constructeur
        /// </summary>
        public GestionJoursVw(string titre, string type)
        {
            #region liste jours
            Title = titre;
            Content = Content;
            // RecycleElement reuses cell instances while scrolling, so MyDateCell must take all
            // its display from its binding context and hold no state of its own.
            ListView lListeJours = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                SeparatorColor = Xamarin.Forms.Color.FromHex("#813100"),
                BackgroundColor = Xamarin.Forms.Color.FromHex("#F6F9FD"),
            };
            // The items come from the view model's ListeJoursFeries property, whatever type string
            // the page was given.
            lListeJours.SetBinding(ItemsView < Cell > .ItemsSourceProperty, "ListeJoursFeries");
            DataTemplate lDT = new DataTemplate(typeof(MyDateCell));
            lListeJours.ItemTemplate = lDT;
            setContentChildren(lListeJours);
            #endregion liste jours

            #region buttons
            StackLayout lStkGlobal = new StackLayout()
            {
                Margin = new Thickness(0, 10, 0, 10),
            };

            MyButtonGray lBtnAddJour = new MyButtonGray()
            {
                Image = "ic_adddate_blue_up.png",
                BackgroundColor = Xamarin.Forms.Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.S_Question53,
                WidthRequest = App.ScreenWidth80percent,
            };
            lBtnAddJour.setPathsImage("ic_adddate_blue_up", "ic_adddate_blue_down");
            // Adding a day is handled by the view model's AddJourCommand; the page adds nothing to
            // the list itself.
            lBtnAddJour.SetBinding(Button.CommandProperty, "AddJourCommand");
            lStkGlobal.Children.Add(lBtnAddJour);

            setFooterChildren(lStkGlobal, 80);

            #endregion buttons
            _viewmodel = new GestionJoursVwMdl(Navigation, type);
            // Selection goes directly to the view model's handler rather than through a binding,
            // so it must be wired to the same instance that becomes BindingContext.
            lListeJours.ItemSelected += _viewmodel.Handler_itemselected;
            BindingContext = _viewmodel;
        }
        #endregion constructeur

        /// <summary>
        /// Forwards to the view model; callers must call it when they leave the page, because
        /// nothing in this class calls it on its own.
        /// </summary>
        public void cleanUp()
        {
            _viewmodel.cleanUp();
        }
    }
}
