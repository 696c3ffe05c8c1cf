/*
 * Drives the list of nearby central units. Each refresh clears the view and the session's device
 * list, disconnects, scans for about two seconds, then regroups the devices found into the list
 * view. Tapping or selecting an entry runs ConnectCentralCommand, which stops the scan and opens a
 * modal connection page for that item. Both paths share the inherited isCommandBusy flag; a
 * refresh that finds it set clears it and warns the user before scanning.
 */
using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ListeCentrale;
using m2000bt.Model.Interface;
using m2000bt.View;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage.ListeCentrale;
using m2000bt.ViewModel._Base;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.HomePage
{
    public class HomeListCentraleVwMdl : BaseMenuVwMdl
    {
        /// <summary>
        /// Backing field for the reload button's enabled state. A refresh clears it at the start
        /// and sets it again when the scan window ends.
        /// </summary>
        public bool _isReloadButtonEnable;
        public bool IsReloadButtonEnable
        {
            set
            {
                _isReloadButtonEnable = value;
                RaisePropertyChanged("IsReloadButtonEnable");
            }
            get
            {
                return _isReloadButtonEnable;
            }
        }

        public string _valRafraichirList;
        public string ValRafraichirList
        {
            set
            {
                _valRafraichirList = value;
                RaisePropertyChanged("ValRafraichirList");
            }
            get
            {
                return _valRafraichirList;
            }
        }

        /// <summary>
        /// Exit hint shown only on Android, and hidden again by a two-second timer started in the
        /// constructor.
        /// </summary>
        private bool _exitLabelVisible;

        public bool exitLabelVisible
        {
            get { return _exitLabelVisible; }
            set
            {
                _exitLabelVisible = value;
                RaisePropertyChanged ("exitLabelVisible");
            }
        }

        /// <summary>
        /// The first scan starts at once on the given list view and is not awaited, so construction
        /// returns while the scan runs.
        /// </summary>
        public HomeListCentraleVwMdl(INavigation nav,CentralListVw listvw) : base()
        {
            if (Device.RuntimePlatform == "Android")
            {
                exitLabelVisible = SimpleVwMdl.showExitLabel;
            }
            else
            {
                exitLabelVisible = false;
            }
            _navigation = nav;
            RefreshListDataAsync(listvw);
            RefreshListDataCommand = new Command((value) => { RefreshListDataAsync(value); });
            ConnectCentralCommand = new Command(async (value) => { await connectToCentral(value); });
            // One-shot timer: returning false stops it after the first tick, so the hint and the
            // shared flag are cleared once, two seconds after construction.
            Device.StartTimer(TimeSpan.FromSeconds(2), () => // true = Repeat again, // false = Stop the timer
            {
                exitLabelVisible = false;
                SimpleVwMdl.showExitLabel = false;
                return false;
            });						

            // On iOS, when the shared quit flag is set, the app is closed through the platform
            // service as soon as this page is built.
            if (Device.RuntimePlatform == "iOS" && SimpleVwMdl.quitterApp)
            {
                DependencyService.Get<InterfaceFichierManipulation>().closeApplication();
            }

        }

        /// <summary>
        /// Clearing the selection lets the same row be tapped again later.
        /// </summary>
        public void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        public ICommand ConnectCentralCommand { set; get; }
        /// <summary>
        /// Ignores calls while another command holds isCommandBusy. The flag is reset on every exit
        /// path, including a null or non-item argument.
        /// </summary>
        public async Task connectToCentral(Object obj)
        {
            if (!isCommandBusy)
            {
                isCommandBusy = true;
                var centrale = obj as MyCentralItem;
                try
                {
                    if (centrale == null) { isCommandBusy = false; return; }
                    // The scan is stopped before the modal connection page opens, and the page is
                    // pushed only once the stop task has completed.
                    Task IsStopScanOccured = _sessionBle.StopScanDevice();
                    await IsStopScanOccured;

                    if (IsStopScanOccured.IsCompleted)
                    {
                        await _navigation.PushModalAsync(new ConnexionCentraleVw(centrale));
                    }
                }
                catch (Exception)
                {
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question17, "OK");
                }
                isCommandBusy = false;
            }
        }
        /// <summary>
        /// Selection goes through ConnectCentralCommand so it gets the same busy guard. Clearing
        /// SelectedItem afterwards raises this handler again with a null item, which
        /// connectToCentral does nothing with.
        /// </summary>
        public void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            var t = e.SelectedItem as MyCentralItem;
            ConnectCentralCommand.Execute(t);
            ((ListView)sender).SelectedItem = null;
        }

        public Command RefreshListDataCommand { get; set; }
        /// <summary>
        /// The value argument must be the CentralListVw: any other object makes the cast yield
        /// null, and the next access throws.
        /// </summary>
        public async Task RefreshListDataAsync(Object value)
        {
            // A refresh requested while a command is busy clears the flag and shows a warning,
            // then carries on with the scan.
            if (isCommandBusy)
            {
                isCommandBusy = false;
                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question18, FicLangue.S_OK);
            }

            IsReloadButtonEnable = false;

            CentralListVw listview = value as CentralListVw;

            // The view is detached and the session's device list is emptied, so the new scan
            // starts from nothing.
            listview.ItemsSource = null;
            _sessionBle._M2000List.Clear();

            _sessionBle.DisconnectToDevice();

            _sessionBle.StartScanDevice();

            // One second into the scan, a one-shot check warns if location permission is missing,
            // or otherwise if storage permission is missing. At most one warning is shown per
            // refresh.
            Device.StartTimer(TimeSpan.FromSeconds(1), () => // true = Repeat again, // false = Stop the timer
            {
                if (!DependencyService.Get<InterfaceFichierManipulation>().testlocation())
                {
                    Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question89, "OK");
                }
                else
                {
                    if (!DependencyService.Get<InterfaceFichierManipulation>().teststorage())
                    {
                        Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question88, "OK");
                    }
                }

                return false;
            });


            // Two seconds after the scan starts, a one-shot timer stops it, re-enables the reload
            // button and regroups the devices found. ItemsSource is reset to null first and
            // reattached only when at least one group exists, so a scan that finds nothing leaves
            // the list blank.
            Device.StartTimer(TimeSpan.FromSeconds(2), () => // true = Repeat again, // false = Stop the timer
            {
                _sessionBle.StopScanDevice();
                IsReloadButtonEnable = true;
                listview._data.RefreshData(_sessionBle._M2000List);
                listview.ItemsSource = null;
                if (listview._data._listCentralItemGrouped.Count > 0)
                {
                    listview.ItemsSource = listview._data._listCentralItemGrouped;
                }
                return false;
            });
        }
    }
}
