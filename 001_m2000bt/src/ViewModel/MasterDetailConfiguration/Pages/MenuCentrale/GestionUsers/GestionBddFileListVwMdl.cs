/*
 * Lists the time slots of the central configuration and opens the management page for the slot
 * that is tapped. The constructor takes its list from `_currConfig._plageHorairesList`. A tap runs
 * `ManagePlageHoraireCommand` with the slot number, and `isCommandBusy` stops a second page push
 * while one is in progress.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using System.Windows.Input;
using m2000bt.Model.Data;
using m2000bt.ViewModel._Base;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires;
using System.Collections.ObjectModel;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
	public class GestionBddFileListVwMdl : BaseConfCentralVwMdl
	{

		ObservableCollection<PlageHoraire> _listPlagesHoraires { get; set; }
		public ObservableCollection<PlageHoraire> ListPlagesHoraires
		{
			set
			{
				_listPlagesHoraires = value;
				RaisePropertyChanged("ListPlagesHoraires");
			}
			get
			{
				return _listPlagesHoraires;
			}
		}


		public void Handle_selectedItem(object sender, SelectedItemChangedEventArgs arg)
		{
			if (arg.SelectedItem == null)
				return;
			var selected = sender as ListView;
			var plageHoraire = selected.SelectedItem as PlageHoraire;
			// The selection is cleared after handling so that tapping the same row again fires a
			// new selection event.
			ManagePlageHoraireCommand.Execute(plageHoraire._numero);
			selected.SelectedItem = null;
		}

		public ICommand ManagePlageHoraireCommand { get; private set; }
		public async Task ManagePlageHoraire(object numeroPlageHoraire)
		{
			if (isCommandBusy == false)
			{
				isCommandBusy = true;
				try
				{
					// The command parameter is unboxed as a byte slot number for the page.
					await _navigation.PushAsync(new ManagePlageHoraireVw((byte)numeroPlageHoraire));
				}
				catch (Exception ex)
				{

				}
				isCommandBusy = false;
			}
		}

		public GestionBddFileListVwMdl(INavigation nav)
		{
			_navigation = nav;
			ManagePlageHoraireCommand = new Command(async (arg) => await ManagePlageHoraire(arg));
			RefreshData(new ObservableCollection<PlageHoraire>(_currConfig._plageHorairesList));
		}


		public async Task RefreshData(ObservableCollection<PlageHoraire> list)
		{
			// Setting null first makes the binding see a change even when the same collection
			// instance is assigned again.
			ListPlagesHoraires = null;
			ListPlagesHoraires = list;
			await Task.Delay(1);
		}


		public new void cleanup()
		{

		}
	}
}
