/*
 * Builds a page listing groups in a grouped ListView bound to ListGroupesCentraleGrouped, with one
 * MyGroupCell row per item under a MyGroupGroupCell header, and a footer button bound to
 * CreateGroupCommand. The page creates its own GestionGroupesBddVwMdl once the controls exist. It
 * sends list selection straight to that view model's handler and then makes the view model the
 * binding context, so every binding path resolves against it. The back button goes to the home
 * page instead of popping, and cleanUp passes through to the view model.
 */
using Xamarin.Forms;
using m2000bt.Model;
using m2000bt.ViewModel._Base;
using m2000bt.View._Base;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes;
using m2000bt.View.FormulaireView;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionHistorique;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires;
using m2000bt.UILib.Control;
using m2000bt.UILib.Renderer.ButtonType;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes
{
    public class GestionGroupesBddVw : BasePageFooter
    {

        #region stock
        GestionGroupesBddVwMdl _viewmodel;

        #endregion



        public GestionGroupesBddVw()
        {
            Title = FicLangue.GestionGroupesUsersCentraleString;
            Content = Content;

            // RecycleElement reuses cell instances while scrolling, so cells must take their
            // values from bindings. HasUnevenRows lets each cell's own height apply.
            ListView _listviewgroup = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorColor = Color.FromHex("#813100"),
                BackgroundColor = Color.FromHex("#F6F9FD"),
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false,
                IsGroupingEnabled = true
            };

            // With IsGroupingEnabled set, each element of this source is a group that is itself
            // enumerated for its rows.
            _listviewgroup.SetBinding(ListView.ItemsSourceProperty, "ListGroupesCentraleGrouped");

            //Group
            DataTemplate groupTemplate = new DataTemplate(typeof(MyGroupCell));
            _listviewgroup.ItemTemplate = groupTemplate;

            DataTemplate groupgroupTemplate = new DataTemplate(typeof(MyGroupGroupCell));
            _listviewgroup.GroupHeaderTemplate = groupgroupTemplate;

            setContentChildren(_listviewgroup);

			StackLayout _buttonsStack = new StackLayout()
            {
                Padding = new Thickness(20, 10, 20, 5)
            };

			MyButtonGray _addGroupButton = new MyButtonGray()
			{
				Image = "ic_addgroup_blue_up",
				BackgroundColor = Color.DarkGray,
				Text = FicLangue.S_Question24

			}; _addGroupButton.SetBinding(Button.CommandProperty, "CreateGroupCommand");
			_addGroupButton.setPathsImage("ic_addgroup_blue_up", "ic_addgroup_blue_down");

			_buttonsStack.Children.Add(_addGroupButton);

			setFooterChildren(_buttonsStack, 85);



			// The view model receives this page's Navigation object.
			_viewmodel = new ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes.GestionGroupesBddVwMdl(Navigation);
            // Selection is wired to the view model's handler as an event, not through a binding.
            _listviewgroup.ItemSelected += _viewmodel.Handler_itemselected;

            // Assigned last: the bindings declared above resolve only once this context is set.
            BindingContext = _viewmodel;
        }

        

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the default pop does not run and
            // retourAccueil decides where to go.
            m2000bt.Model.ObjetModifie.MyAppNavigationPage.retourAccueil();
            return true;
        }

        public void cleanUp()
        {
            _viewmodel.cleanUp();
        }
    }
}
