/*
 * Shows one row for each user session slot, reading names and numbers from `_currConfig`, and
 * opens the matching page when a row is tapped. Session 0 opens the central configuration page;
 * any other session opens the session editor. The constructor subscribes to the editor's
 * "ManageUserSessionShutDownCommand" message and rebuilds the rows when the editor closes.
 * `cleanup` removes that subscription.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using m2000bt.Model;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using System.Windows.Input;
using m2000bt.Model.Data;
using System.Linq;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.ViewModel._Base;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionConfigCentrale;
using System.Collections.ObjectModel;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
	public class GestionUsersPortableVwMdl : BaseConfCentralVwMdl
	{

		ObservableCollection<ConfSessionDisplay> _listSessions { get; set; }
		public ObservableCollection<ConfSessionDisplay> ListSessionUsers
		{
			set
			{
				_listSessions = value;
				RaisePropertyChanged("ListSessionUsers");
			}
			get
			{
				return _listSessions;
			}
		}


		public void Handle_selectedItem(object sender, SelectedItemChangedEventArgs arg)
		{
			if (arg.SelectedItem == null)
				return;
			var selected = sender as ListView;
			var session = selected.SelectedItem as ConfSessionDisplay;
			var numSession = session._numSession;
			// Called directly rather than through `ManageUserSessionCommand`, so the busy check
			// inside `ManageUserSession` still applies.
			ManageUserSession(numSession);
			selected.SelectedItem = null;
		}

		public ICommand ManageUserSessionCommand { get; private set; }
		public async Task ManageUserSession(byte numUsrtmp)
		{
			if (isCommandBusy == false)
			{
				isCommandBusy = true;
				try
				{
					// Session 0 opens the central configuration page instead of the editor, so the
					// editor's read-only-name case is not reached from this list.
					if (numUsrtmp == 0)
						await _navigation.PushAsync(new GestionConfigCentraleVw());
					else
						await _navigation.PushAsync(new EditUtilisateurSessionVw(numUsrtmp));
				}
				catch (Exception ex)
				{

				}
				isCommandBusy = false;
			}
		}

		public GestionUsersPortableVwMdl(INavigation nav)
		{
			_navigation = nav;
			var listSessionstr = new ObservableCollection<ConfSessionDisplay>();
			// Exactly `NB_MAX_SESSION` entries are read from the stored sessions, so that
			// collection must hold at least that many.
			for (int i = 0; i < Model.Constantes.ConfSession_Cst.NB_MAX_SESSION; i++)
			{
				ConfSession confSession = _currConfig._sessions._confSessions.ElementAt(i);
				listSessionstr.Add(new ConfSessionDisplay (confSession._nom, confSession._numSession));
			}
			ListSessionUsers = listSessionstr;

			MessagingCenter.Subscribe<EditUtilisateurSessionVwMdl>(this, "ManageUserSessionShutDownCommand", (sender) =>
			{
				// The same collection instance is cleared, refilled from the names now held in
				// `_currConfig`, and assigned again to raise the property-changed event.
				listSessionstr.Clear();
				for (int i=0;i< Model.Constantes.ConfSession_Cst.NB_MAX_SESSION; i++)
				{
					ConfSession confSession = _currConfig._sessions._confSessions.ElementAt(i);
					listSessionstr.Add(new ConfSessionDisplay(confSession._nom, confSession._numSession));
				}
				ListSessionUsers = listSessionstr;
			});
		}


		public new void cleanup()
		{
			MessagingCenter.Unsubscribe<EditUtilisateurSessionVwMdl>(this, "ManageUserSessionShutDownCommand");
		}
	}
}
