/*
 * Backs a screen that lists the time ranges held in the current configuration and opens an editing
 * page for the one the user taps. The list is loaded in the constructor and reloaded each time the
 * editing view model sends its shutdown message. Navigation is guarded by a shared busy flag, and
 * cleanup removes the message subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.ViewModel._Base;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires;
using System.Windows.Input;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires
{
    public class GestionPlagesHorairesVwMdl : BaseConfCentralVwMdl
    {
        ObservableCollection<PlageHoraire> _listPlagesHoraires { get; set; }
        public ObservableCollection<PlageHoraire> ListPlagesHoraires
        {
            get { return _listPlagesHoraires; }
            set { _listPlagesHoraires = value; RaisePropertyChanged(nameof(ListPlagesHoraires)); }
        }

        #region Commands
        public ICommand ManagePlageHoraireCommand { get; private set; }

        /// <summary>
        /// The argument must be a boxed byte. Any other type fails the cast inside the try, so no
        /// page is pushed and the busy flag is still cleared.
        /// </summary>
        public async Task ManagePlageHoraire(object numeroPlageHoraire)
        {
            // The static flag is shared with other view models, so a second tap while a push is
            // running does nothing.
            if (!SimpleVwMdl.isCommandBusy)
            {
                SimpleVwMdl.isCommandBusy = true;
                try
                {
                    await _navigation.PushAsync(new ManagePlageHoraireVw((byte)numeroPlageHoraire));
                }
                catch (Exception)
                {
                }
                SimpleVwMdl.isCommandBusy = false;
            }
        }

        #endregion

        #region Constructeur
        public GestionPlagesHorairesVwMdl(INavigation nav)
        {
            _navigation = nav;
            #region command instances
            ManagePlageHoraireCommand = new Command(async (arg) => { await ManagePlageHoraire(arg); }); 
            #endregion

            #region Data Management

            // The new collection is a copy of the configuration's list, so adding or removing
            // items here leaves that list unchanged.
            RefreshData(new ObservableCollection<PlageHoraire>(_currConfig._plageHorairesList));

            #endregion

            #region MessageCenter subscription
            // Fires when the edit page closes, so changes made there appear in this list.
            MessagingCenter.Subscribe<ManagePlageHoraireVwMdl>(this, "ManagePlageHoraireShutDownCommand", (sender) =>
            {
                RefreshData(new ObservableCollection<PlageHoraire>(_currConfig._plageHorairesList)); 
            }); 
            #endregion
        }
        #endregion

        /// <summary>
        /// Setting null first makes bindings see two changes, so the view rebinds even if the same
        /// collection comes back.
        /// </summary>
        public async Task RefreshData(ObservableCollection<PlageHoraire> list)
        {
            ListPlagesHoraires = null;
            ListPlagesHoraires = list;
            await Task.Delay(1);
        }

        public void Handle_selectedItem(object sender, SelectedItemChangedEventArgs arg)
        {
            PlageHoraire selectedItem = (sender as ListView).SelectedItem as PlageHoraire;

            // Clearing the selection below raises this event again with a null item, and this
            // check ignores that second call.
            if (arg.SelectedItem == null)
                return;
            ManagePlageHoraireCommand.Execute(selectedItem._numero);

            (sender as ListView).SelectedItem = null;
        }

        /// <summary>
        /// Call this when the page is left. Otherwise the subscription keeps reloading this
        /// instance.
        /// </summary>
        public void cleanup()
        {
            MessagingCenter.Unsubscribe<ManagePlageHoraireVwMdl>(this, "ManagePlageHoraireShutDownCommand");
        }
    } 
}
