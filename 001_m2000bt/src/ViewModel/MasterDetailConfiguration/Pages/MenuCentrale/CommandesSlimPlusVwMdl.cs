/*
 * Drives a page that sends relay commands 1 to 4 to a nearby M2000BT unit over Bluetooth LE,
 * acting as a remote with its own badge number. The constructor makes sure a badge number exists,
 * starts a two-second scan and wires the commands. When the scan ends, the unit whose name was
 * saved after the last accepted command (in m2000bt_emetteur.txt) is selected, or else the first
 * unit found. Next and previous cycle through the scanned list, updating the displayed name and a
 * signal-strength image. A relay command connects, checks the firmware version, sends the badge
 * and relay number, then disconnects, guarded by the static SimpleVwMdl.isCommandBusy flag.
 */
using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Data.ListeCentrale;
using m2000bt.Model.Interface;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage.ListeCentrale;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.ViewModel._Base;
using PCLCrypto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale
{
    public class CommandesSlimPlusVwMdl : BaseMenuVwMdl
    {
        private bool flagFinLectureStatus;
        /// <summary>
        /// Rebuilt on each refresh; only its _data grouping is used here to decide whether any unit
        /// was found, and its ItemsSource is filled from that grouping.
        /// </summary>
        private CentralListVw listview;
        /// <summary>
        /// Index in _sessionBle._M2000List of the selected unit, kept in step with _configCentrale
        /// by the refresh and the next/previous methods.
        /// </summary>
        private int comptM2000;
        public int lastStatus1;
        public int lastStatus2;
        /// <summary>
        /// Unit the relay commands go to; null until a scan finds one, and connexionCentrale does
        /// nothing while it is null.
        /// </summary>
        private MyCentralItem _configCentrale;
        public ICryptographicKey key;

        public Command RefreshListDataCommand { get; set; }
        /// <summary>
        /// Returns at once: scan results are handled in one-shot timer callbacks, so a caller that
        /// awaits it does not wait for the scan. The shared device list is cleared first, so
        /// results from an earlier scan are dropped.
        /// </summary>
        public async Task RefreshListDataAsync()
        {
            RefreshM2000BTName = FicLangue.S_Question60+" M2000BT";
            // Rssi 0 maps to the SlimPlus00G image, which is shown while no unit is chosen.
            Relai0Status = fichierpuissance(0);
            // The refresh button stays disabled until the two-second callback re-enables it.
            isRefreshM2000BTenable = false;
            listview = new CentralListVw();
            listview.ItemsSource = null;
            _sessionBle._M2000List.Clear();
			_sessionBle.StartScanDevice();
			// Returning false makes each timer fire once; this one, after one second, warns about
			// location first and about storage only if location passes, so at most one alert
			// shows.
			Device.StartTimer(TimeSpan.FromSeconds(1), () =>
			{
                if(!DependencyService.Get<InterfaceFichierManipulation>().testlocation())
                {
                    Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question89, "OK");
                }
                else if (!DependencyService.Get<InterfaceFichierManipulation>().teststorage())
                {
                    Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question88, "OK");
                }
				return false;
			});
			// After two seconds the scan is stopped and whatever _M2000List holds at that moment
			// becomes the result.
			Device.StartTimer(TimeSpan.FromSeconds(2), () =>
			{
				_sessionBle.StopScanDevice();
				isRefreshM2000BTenable = true;
				listview._data.RefreshData(_sessionBle._M2000List);
                listview.ItemsSource = null;
				if (listview._data._listCentralItemGrouped.Count > 0)
				{
                    listview.ItemsSource = listview._data._listCentralItemGrouped;
                    // The first unit found is the default choice; it is replaced below if the
                    // saved name matches.
                    _configCentrale = _sessionBle._M2000List.ElementAt(0);
                    MyCentralItem cc;
                    // Splitting on both line-break characters leaves contenu[0] as the saved name
                    // alone, without a trailing carriage return.
                    string[] contenu = DependencyService.Get<InterfaceFichierManipulation>().readUserData("m2000bt_emetteur.txt", false).Split('\n', '\r');

                    for (int i = 0; i < _sessionBle._M2000List.Count; i++)
                    {
                        cc = _sessionBle._M2000List.ElementAt(i);
                        // The first match wins, so with duplicate names the earlier unit in the
                        // list is chosen.
                        if (contenu[0] == cc._nom)
                        {
                            _configCentrale = _sessionBle._M2000List.ElementAt(i);

                            break;
                        }
                    }
                    // Uses the rssi recorded during the scan, not a fresh reading.
                    Relai0Status = fichierpuissance(_configCentrale._devRssi);

                    RefreshM2000BTName = _configCentrale._nom;
                    // Stores the index so next and previous continue from the chosen unit.
                    comptM2000 = _sessionBle._M2000List.IndexOf(_configCentrale);
                }
				return false; 
			});
        }
        public Command PrecedentUserCommand { get; set; }
        /// <summary>
        /// Steps back one unit and wraps to the end: with 3 units and index 0 the index becomes -1,
        /// then 2. With an empty list it starts a new scan instead, without waiting for it.
        /// </summary>
        public void setPrecedentUserCommand()
        {
            if (_sessionBle._M2000List.Count > 0)
            {
                comptM2000 = comptM2000 - 1;
                if (comptM2000 < 0)
                {
                    comptM2000 = _sessionBle._M2000List.Count - 1;
                }
                _configCentrale = _sessionBle._M2000List.ElementAt(comptM2000);

                Relai0Status = fichierpuissance(_configCentrale._devRssi);

                RefreshM2000BTName = _configCentrale._nom;
            }
            else RefreshListDataAsync();
        }
        public ICommand SuivantUserCommand { get; set; }
        /// <summary>
        /// Steps forward and wraps to the start: with 3 units, index 2 becomes 3, which is reset to
        /// 0. An empty list starts a new scan, as in the previous-unit method.
        /// </summary>
        public void setSuivantUserCommand()
        {
            if (_sessionBle._M2000List.Count > 0)
            {
                comptM2000 = comptM2000 + 1;
                if (comptM2000 >= _sessionBle._M2000List.Count)
                {
                    comptM2000 = 0;
                }
                _configCentrale = _sessionBle._M2000List.ElementAt(comptM2000);

                Relai0Status = fichierpuissance(_configCentrale._devRssi);

                RefreshM2000BTName = _configCentrale._nom;
            }
            else RefreshListDataAsync();
        }

        private bool _isRefreshM2000BTenable;
        public bool isRefreshM2000BTenable
        {
            get => _isRefreshM2000BTenable;
            set
            {
                _isRefreshM2000BTenable = value;
                RaisePropertyChanged("isRefreshM2000BTenable");
            }
        }

        private bool _IsVibon;
        public bool IsVibon
        {
            get => _IsVibon;
            set
            {
                _IsVibon = value;
                RaisePropertyChanged("IsVibon");
            }
        }

        private string _RefreshM2000BTName;
     
        public string RefreshM2000BTName
        {
            get => _RefreshM2000BTName;
            set
            {
                _RefreshM2000BTName = value;
                RaisePropertyChanged("RefreshM2000BTName");
            }
        }
        private string _Relai0Status;

        public string Relai0Status
        {
            get => _Relai0Status;
            set
            {
                _Relai0Status = value;
                RaisePropertyChanged("Relai0Status");
            }
        }
     
        private string _labelNumSerie;
        public string labelNumSerie
        {
            get => _labelNumSerie;
            set
            {
                _labelNumSerie = value;
                RaisePropertyChanged("labelNumSerie");
            }
        }
       
        /// <summary>
        /// Maps an rssi in dBm to a signal image by thresholds tested from strongest: 0 or above
        /// gives G, -1 to -70 A, -71 to -86 B, -87 to -89 C, and -90 or below D. For example -80
        /// fails the test against -71 but passes the one against -87, giving SlimPlus00B.png.
        /// </summary>
        private string fichierpuissance(int rssiTemp)
        {
            string source;
            if(rssiTemp > -1)
            {
                source = "SlimPlus00G.png";
            }
            else if (rssiTemp > -71)
            {
                source = "SlimPlus00A.png";
            }
            else if (rssiTemp > -87)
            {
                source = "SlimPlus00B.png";
            }
            else if (rssiTemp > -90)
            {
                source = "SlimPlus00C.png";
            }
            else
            {
                source = "SlimPlus00D.png";
            }
            return source;
        }

    
        /// <summary>
        /// Sets the static badge number only when it is still 0 and storage is available: it reads
        /// the stored serial, and if that is 0 too it creates and saves a new one. Otherwise the
        /// number stays 0 and is shown and sent as 0.
        /// </summary>
        private void gerernumerodeserie()
        {
            if ((SimpleVwMdl.noSlimPlusBadge ==0) && DependencyService.Get<InterfaceFichierManipulation>().teststorage())
            {
                
                SimpleVwMdl.noSlimPlusBadge = DependencyService.Get<InterfaceFichierManipulation>().getserial();
                if(SimpleVwMdl.noSlimPlusBadge == 0)
                {
                    uint rand_32;
                    do
                    {
                        // Masking keeps the low 20 bits (0 to 1048575) and the loop rejects values
                        // below 100000, so the badge number lies between 100000 and 1048575 and
                        // has six or seven digits.
                        rand_32 = WinRTCrypto.CryptographicBuffer.GenerateRandomNumber() & 0x000fffff;
                    }
                    while (rand_32 < 100000);
                    
                    uint writerand = rand_32;
                    DependencyService.Get<InterfaceFichierManipulation>().saveserial((int)writerand);
                    SimpleVwMdl.noSlimPlusBadge = (int)writerand;
                }
            }
            
        }

        private Color ButtonDeselect = Color.LightGray;
        private Color ButtonSelect = Color.Red;
        /// <summary>
        /// Clears the shared busy flag so a flag left set elsewhere does not block this page. The
        /// scan starts before the badge check, but its results only arrive in the timer callbacks.
        /// </summary>
        public CommandesSlimPlusVwMdl(INavigation nav)
        {
            _navigation = nav;
            SimpleVwMdl.isCommandBusy = false;

            RefreshListDataAsync();

            gerernumerodeserie();
            labelNumSerie= "ID "+ SimpleVwMdl.noSlimPlusBadge.ToString();

            flagFinLectureStatus = false;

            RefreshListDataCommand = new Command(() => 
            {
                RefreshListDataAsync();
            });
            
            SuivantUserCommand = new Command(() =>
            {
                setSuivantUserCommand();
            });

            PrecedentUserCommand = new Command(() =>
            {
                setPrecedentUserCommand();
            });

            ReglageUserCommand = new Command(async () =>
            {
                await ReglageUserSlimPlus();
            });

            ActiveRelai1Command = new Command(async () => {
                await connexionCentrale(1);
            });

            ActiveRelai2Command = new Command(async () => {
                await connexionCentrale(2);
            });

            ActiveRelai3Command = new Command(async () => {
                await connexionCentrale(3);
            });

            ActiveRelai4Command = new Command(async () => {
                await connexionCentrale(4);
            });

            // Sets flagFinLectureStatus when the master-detail page broadcasts this message; the
            // subscription is tied to this instance.
            MessagingCenter.Subscribe<object, bool>(this, "MasterDetailPageCall", (sender, arg) =>
            {
                flagFinLectureStatus = true;
            });

        }

        public ICommand ReglageUserCommand { get; private set; }
        /// <summary>
        /// Opens the user settings page modally under the shared busy flag. A failed navigation is
        /// ignored and the flag is cleared either way, so a second tap while the push is pending
        /// does nothing.
        /// </summary>
        public async Task ReglageUserSlimPlus()
        {
            if (!SimpleVwMdl.isCommandBusy)
            {
                SimpleVwMdl.isCommandBusy = true;
                try
                {
                    await _navigation.PushModalAsync(new UtilisateurSlimPlusVw());
                }
                catch (Exception)
                {
                }
                SimpleVwMdl.isCommandBusy = false;
            } 

        }


        public ICommand ActiveRelai1Command { get; private set; }
        public ICommand ActiveRelai2Command { get; private set; }
        public ICommand ActiveRelai3Command { get; private set; }
        public ICommand ActiveRelai4Command { get; private set; }

        public Command ConnexionCommand { get; set; }

        /// <summary>
        /// Sends relay command numRelai (1 to 4, from the commands) to the selected unit. Each exit
        /// after the busy flag is taken clears the flag and disconnects, including the catch, so
        /// the next command can run.
        /// </summary>
        public async Task connexionCentrale(byte numRelai)
        {
            if (!SimpleVwMdl.isCommandBusy && _configCentrale != null)
            {
                SimpleVwMdl.isCommandBusy = true;
                int version_M2000BT = 0;
                string nom_m2000bt = _configCentrale._nom;
                try
                {
                    Task IsConnectToDeviceOccured = _sessionBle.ConnectToDevice(_configCentrale._device);
                    await IsConnectToDeviceOccured;
                    if (IsConnectToDeviceOccured.IsCompleted)
                    {
                        // Refreshes the signal image from a live reading now that the link is
                        // open.
                        await _configCentrale._device.UpdateRssiAsync();
                        Relai0Status = fichierpuissance(_configCentrale._device.Rssi);
                        List<byte> s = new List<byte>();

                        s = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getVersion());

                        // A valid version reply is exactly two bytes; anything else ends the
                        // attempt without a message.
                        if (s.Count == 2)
                        {
                            ushort se = 0;
                            byte[] u8VersionTemp = { s.ElementAt(se++), s.ElementAt(se++) };
                            // Big-endian: bytes 0x01 0x02 give 258, which passes the check below;
                            // 0x01 0x01 gives 257 and is refused.
                            version_M2000BT = (u8VersionTemp[0] << 8) + u8VersionTemp[1];
                        }
                        else
                        {
                            SimpleVwMdl.isCommandBusy = false;
                            _sessionBle.DisconnectToDevice();
                            return;
                        }

                        if (version_M2000BT <= 257)
                        {
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "M2000BT VERSION", "OK");
                            SimpleVwMdl.isCommandBusy = false;
                            _sessionBle.DisconnectToDevice();
                            return;
                        }
                        else
                        {
                            // The badge number is sent as the sender identity together with the
                            // relay number.
                            uint u32UserTemp = (uint)SimpleVwMdl.noSlimPlusBadge;
                            byte u8CmdTemp = numRelai;
                            s = new List<byte>();
                            s = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.EmeteurBT(u32UserTemp, u8CmdTemp));

                            // The link is closed before the reply is examined, because only the
                            // bytes already received are needed.
                            SimpleVwMdl.isCommandBusy = false;
                            _sessionBle.DisconnectToDevice();
                            // An empty reply makes ElementAt throw, and the catch then shows the
                            // generic error alert.
                            if (s.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                            {
                                if (s.Count == 2)
                                {
                                    string messageErreur;
                                    byte u8NumError = s.ElementAt(1);
                                    messageErreur = (u8NumError).ToString();

                                    int errortemp = s.ElementAt(1);
                                    // The error byte indexes the localized event messages; a code
                                    // beyond that table is shown as a number, so code 200 shows
                                    // the error label followed by " = 200".
                                    if (errortemp < FicLangue.S_EvenementsMessage.Count())
                                    {
                                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_EvenementsMessage[errortemp], "OK");
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Erreur + " = " + messageErreur, "OK");
                                    }
                                }
                            }
                            else
                            {
                                TimeSpan delay = TimeSpan.FromSeconds(1);
                                if (_sessionUser._vibrationFeedBack)
                                {
                                    Vibration.Vibrate(delay);
                                }
                                // Saving the name after an accepted command makes the next scan
                                // preselect this unit.
                                DependencyService.Get<InterfaceFichierManipulation>().saveUserData(nom_m2000bt, "m2000bt_emetteur.txt", false);
                            }

                        }


                    }
                    else
                    {
                        SimpleVwMdl.isCommandBusy = false;
                        _sessionBle.DisconnectToDevice();
                    }
                }
                catch (Exception)
                {
                    // Connection, transfer and reply failures all end here and get the same
                    // generic message.
                    SimpleVwMdl.isCommandBusy = false;
                    _sessionBle.DisconnectToDevice();
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question17, "OK");
                }

            }

        }
    }
}
