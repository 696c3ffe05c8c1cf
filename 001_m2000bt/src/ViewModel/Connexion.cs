/*
 * A view model that logs the app onto a Bluetooth control unit, downloads that unit's
 * configuration, and then opens the first page the user's rights allow. The constructor pre-fills
 * the login and password from a per-unit text file and from secure storage, keyed on the same file
 * name. connexionCentrale then runs one ordered chain of request and reply exchanges over
 * _sessionBle, filling the shared _currConfig and the static SimpleVwMdl relay fields. A NACK or a
 * missing reply at any step shows an alert, closes the modal, disconnects and clears
 * isCommandBusy. DeconnexionCentrale and the BLE disconnection handler end the session and return
 * the UI to the home or previous screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using m2000bt.Model;
using m2000bt.Model.Interface;
using m2000bt.Model.ObjetModifie;
using m2000bt.Model.Constantes;
using m2000bt.Model.Communication;
using static m2000bt.Model.Constantes.ProtocolZenvinix_Cst;
using m2000bt.ViewModel._Base;
using m2000bt.View.Wizard;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale;
using Xamarin.Forms;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionHistorique;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionConfigCentrale;
using m2000bt.Model.Base;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes;
using m2000bt.Model.Data.ListeCentrale;

namespace m2000bt.ViewModel
{
    /// <summary>
    /// The connection screen's view model. It holds the entered credentials, the button and
    /// progress bar state, and the unit being connected (_configCentrale), and it reuses the
    /// navigation, BLE session, user session and current configuration from BaseConfCentralVwMdl.
    /// </summary>
    class ConnexionCentraleVwMdl : BaseConfCentralVwMdl
    {

        /// <summary>
        /// Validity flags for the two fields. The setters and connexionCentrale set them, and
        /// EnableDisableConnexionButton reads both, so the button is enabled only when each holds 1
        /// to 20 characters.
        /// </summary>
        public bool _isLoginValueOK;
        public string _loginValue;
        public bool _isMotPasseValueOK;
        public string _motPasseValue;
        /// <summary>
        /// Backing value for HideMotdePasseFlag. The constructor sets it to true, so the password
        /// starts hidden.
        /// </summary>
        private bool _isMotVisible;

        /// <summary>
        /// Private auto-property used as the backing store. The public wrapper raises
        /// PropertyChanged only when the value really changes, which avoids needless UI refreshes.
        /// </summary>
        private bool _isProgressBarVisible { get; set; }
        public bool IsProgressBarVisible
        {
            get
            {
                return _isProgressBarVisible;
            }
            set
            {
                // The same equality guard appears in IsConnexionButtonEnabled. Repeated
                // assignments such as the ones in EnableDisableConnexionButton therefore notify
                // the view only on a real transition.
                if (_isProgressBarVisible != value)
                {
                    _isProgressBarVisible = value;
                    RaisePropertyChanged(@"IsProgressBarVisible");
                }
            }
        }


        private bool _isConnexionButtonEnabled { get; set; }
        public bool IsConnexionButtonEnabled
        {
            get
            {
                return _isConnexionButtonEnabled;
            }
            set
            {
                if (_isConnexionButtonEnabled != value)
                {
                    _isConnexionButtonEnabled = value;
                    RaisePropertyChanged(@"IsConnexionButtonEnabled");
                }
            }
        }

        /// <summary>
        /// Computed, read-only in effect: it returns true only when the unit's stored MAC string
        /// equals the fixed literal below. The setter ignores its value and only raises a change
        /// notification, so bindings re-read the getter.
        /// </summary>
        public bool isPatrick
        {
            get
            {
                if (_configCentrale._addrMac == "0A0B0C0D0E0F")
                {
                    return (true);
                }
                else
                {
                    return (false);
                }
            }
            set
            {
                RaisePropertyChanged(@"isPatrick");
            }
        }

        /// <summary>
        /// Computed from the localized prefix and the unit's name on every read. Like the previous
        /// property, its setter stores nothing and only raises PropertyChanged, which is why the
        /// constructor's assignment works purely as a refresh.
        /// </summary>
        public string NomCentrale
        {
            get
            {
                return FicLangue.ConnexionCentraleString + _configCentrale._nom;
            }


            set
            {
                RaisePropertyChanged(@"NomCentrale");
            }
        }

        /// <summary>
        /// The input is clamped to 20 characters and validated before it is stored. Assigning null
        /// would throw on value.Length, so callers pass a string, possibly empty.
        /// </summary>
        public string LoginValue
        {
            get
            {
                return _loginValue;
            }

            set
            {
                // Silent truncation. A 25-character entry keeps its first 20 characters, which
                // makes the upper bound of the next test always true, so only an empty string
                // fails.
                if (value.Length > 20)
                    value = value.Substring(0, 20);


                if ((value.Length <= 20) && (value.Length >= 1))
                {

                    this._isLoginValueOK = true;
                }
                else
                {
                    // The alert fires only on the transition from valid to empty. Clearing an
                    // already empty field shows nothing, and the first empty assignment after a
                    // valid one shows the error once.
                    if (this._isLoginValueOK == true)
                    {
                        Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question21 + " ", "OK");
                    }

                    this._isLoginValueOK = false;
                }


                // What gets stored is the result of formatM2000nom applied to the clamped input,
                // so the validation ran on the raw text and not on the formatted value.
                this._loginValue = FicLangue.formatM2000nom(value);
                EnableDisableConnexionButton();
                RaisePropertyChanged(@"LoginValue");
            }
        }

        #region testeaes
        public void testeAes()
        {
        }
        #endregion

        /// <summary>
        /// Mirrors LoginValue, with the same 20-character clamp and the same transition-only alert,
        /// using the password-specific message. Here the button state is refreshed after the change
        /// notification instead of before.
        /// </summary>
        public string MotPasseValue
        {
            get
            {
                return _motPasseValue;
            }

            set
            {
                if (value.Length > 20)
                    value = value.Substring(0, 20);


                if ((value.Length <= 20) && (value.Length >= 1))
                {
                    this._isMotPasseValueOK = true;
                }
                else
                {
                    if (this._isMotPasseValueOK == true)
                    {
                        Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question22, "OK");
                    }
                    this._isMotPasseValueOK = false;
                }
                this._motPasseValue = FicLangue.formatM2000nom(value);
                RaisePropertyChanged(@"MotPasseValue");
                EnableDisableConnexionButton();
            }
        }

        /// <summary>
        /// Bound to the password entry's hidden state. Unlike the other properties, it raises
        /// PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool HideMotdePasseFlag
        {
            get
            {
                return _isMotVisible;
            }
            set
            {
                this._isMotVisible = value;
                RaisePropertyChanged(@"HideMotdePasseFlag");
            }
        }

        /// <summary>
        /// The unit chosen in the list. Its _nom builds the credentials file name and the
        /// secure-storage key, its _device is the BLE target, and _isFirstConnexion chooses between
        /// the wizard and the normal pages.
        /// </summary>
        private MyCentralItem _configCentrale;

        /// <summary>
        /// Order matters in this constructor. First come the defaults, then the file contents, then
        /// the secure-storage password, each overriding the one before. The commands are created
        /// last.
        /// </summary>
        public ConnexionCentraleVwMdl(INavigation nav, MyCentralItem configCentrale)
        {
            _navigation = nav;
            // Setting the validity-dependent values ADMIN later recomputes
            // IsConnexionButtonEnabled through EnableDisableConnexionButton, so this initial true
            // is quickly confirmed by valid defaults.
            HideMotdePasseFlag = true;
            IsConnexionButtonEnabled = true;
            this.IsProgressBarVisible = false;
            // Subscribes to BLE link loss for the lifetime of this view model. OnBleDisconnection
            // then resets the user session whenever the link drops.
            _sessionBle.BleDisconnection += OnBleDisconnection;
            _configCentrale = configCentrale;
            NomCentrale = FicLangue.ConnexionCentraleString + configCentrale._nom;
            // Password is assigned before login. Both are 5 characters, so each flag becomes true
            // and the button ends enabled even when no saved credentials exist.
            MotPasseValue = "ADMIN";
            LoginValue = "ADMIN";


            // The same string serves as the file name here and as the SecureStorage key in
            // ChargerMotPasse and EnregistrerMotPasse, so both stores stay tied to the unit's
            // name.
            string userFile = _configCentrale._nom + " CONFIG.txt";
            string filecontain = DependencyService.Get<InterfaceFichierManipulation>().readUserData(userFile, false);
            // The file holds the login on its first line. A second line, if present, can carry a
            // password. For example, "BOB\nPW1" gives users = ["BOB","PW1"].
            string[] users = filecontain.Split('\n');

            // With fewer than two lines, for example a file with no newline at all, the ADMIN
            // defaults stay. An empty second line keeps the default password but still takes the
            // first line as login.
            if (users.Length >= 2)
            {
                if (users[1].Length > 0)
                {
                    MotPasseValue = users[1];
                }
                LoginValue = users[0];
            }
            // This is async void, so the constructor continues at the first await. A stored
            // password may therefore replace MotPasseValue after construction has finished.
            ChargerMotPasse(userFile);




            // Both commands wrap the async methods. Execute does not wait for them, so exceptions
            // and completion are handled inside the methods themselves.
            ConnexionCommand = new Command(async () =>
            {
                await connexionCentrale();
            });


            DeConnexionCommand = new Command(async () =>
            {
                await DeconnexionCentrale();
            });
        }


        /// <summary>
        /// Loads the password saved under the unit's file name. A missing or empty entry leaves the
        /// current value, and any storage exception is caught, so the file or default password
        /// stays.
        /// </summary>
        private async void ChargerMotPasse(string cle)
        {
            try
            {
                string motPasse = await Xamarin.Essentials.SecureStorage.GetAsync(cle);
                if (!string.IsNullOrEmpty(motPasse))
                {
                    // Goes through the public setter, so the value is clamped, formatted and
                    // revalidated, and the button state is refreshed.
                    MotPasseValue = motPasse;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the password to platform secure storage under the same key ChargerMotPasse reads.
        /// Exceptions are caught, so a failed write does not stop the connection sequence.
        /// </summary>
        private async Task EnregistrerMotPasse(string cle, string motPasse)
        {
            try
            {
                await Xamarin.Essentials.SecureStorage.SetAsync(cle, motPasse);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Publishes a progress fraction and a duration through MessagingCenter under
        /// "progressbar". Subscribers, not shown here, animate the bar, so this view model holds no
        /// progress state itself.
        /// </summary>
        public void ProgressLoadBar(double value, uint tempo)
        {
            ProgressValue tmp = new ProgressValue();
            tmp.setValue(value, tempo);
            MessagingCenter.Send<ProgressValue>(tmp, "progressbar");
        }

        public Command ConnexionCommand { get; set; }
        /// <summary>
        /// Runs the whole connection sequence. It validates the credentials, connects BLE, logs in,
        /// sets the date, reads the general config, version, relays, users, sessions, groups, time
        /// slots, holidays and special days, and then builds the session and navigates. Each early
        /// exit pops the modal, disconnects and clears isCommandBusy.
        /// </summary>
        public async Task connexionCentrale()
        {

            // Set to true and never changed here, so every block it guards (sessions, groups, time
            // slots, holidays, special days) runs on each connection.
            bool getLogTmpFlag = true;
            string s = "";
            // Counts completed exchanges for the progress bar. It is divided by the nominal total
            // of 48, so after three exchanges the bar receives 3/48 = 0.0625. Retries also
            // increment it.
            int contapassoconexao = 0;
            int noPassosMax = 48;
            // Holds the name of the command in progress. The catch block appends it to the error
            // message, so the user sees which step failed.
            string sauvegarde_pas_a_pas = "0";
            int sauvegarde_pas_a_pas2 = 0;

            // Revalidates both fields, because the setters let an empty value through after
            // alerting. A password of length 0 with a valid login ends up in the S_Question22
            // branch below.
            if ((LoginValue.Length <= 20) && (LoginValue.Length >= 1))
            {
                this._isLoginValueOK = true;
            }
            else
            {
                this._isLoginValueOK = false;
            }
            if ((MotPasseValue.Length <= 20) && (MotPasseValue.Length >= 1))
            {
                this._isMotPasseValueOK = true;
            }
            else
            {
                this._isMotPasseValueOK = false;
            }
            // Login errors take priority: if both fields are invalid, only the login message is
            // shown.
            if (this._isLoginValueOK == false || this._isMotPasseValueOK == false)
            {
                string stmp;
                if (this._isLoginValueOK == false)
                {
                    stmp = FicLangue.S_Question21;
                }
                else
                {
                    stmp = FicLangue.S_Question22;
                }
                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, stmp, "OK");
                return;
            }





            // Reentrancy guard shared through the base class. A second tap while a connection is
            // in progress does nothing, and every exit path below sets it back to false.
            if (isCommandBusy == false)
            {
                isCommandBusy = true;

                // The button is disabled and the bar shown for the whole sequence. This method
                // never sets them back.
                this.IsConnexionButtonEnabled = false;
                this.IsProgressBarVisible = true;






                // First progress update at 0/48, before any exchange.
                ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);//x => x/20
                try
                {
                    // The task is started, the counter is bumped, and then the task is awaited.
                    // The counter therefore moves to 1 whether or not the connection succeeds.
                    System.Threading.Tasks.Task IsConnectToDeviceOccured = _sessionBle.ConnectToDevice(_configCentrale._device);
                    contapassoconexao++;
                    await IsConnectToDeviceOccured;




                    // After a successful await the task is completed and not cancelled. A faulted
                    // connection throws out of the await into the catch block instead of reaching
                    // the else branch.
                    if (IsConnectToDeviceOccured.IsCanceled == false && IsConnectToDeviceOccured.IsCompleted == true)
                    {






                        // The credentials are copied into the shared configuration before login is
                        // attempted, so they remain there even if the unit rejects them.
                        this._currConfig._generale._login_nom = LoginValue;
                        this._currConfig._generale._login_motdepasse = MotPasseValue;

                        ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);

                        // Login payload from the two values, wrapped by EncapsulationZenvinix into
                        // the CONNEXION frame written into trameUsersLogin. The bytes are sent
                        // only after wrapping.
                        List<byte> trameHexUsersLogin = new List<byte>(ProtocolZenvinix.addCMD_LoginPassToBytes(LoginValue, MotPasseValue));
                        List<byte> trameUsersLogin = new List<byte>();
                        List<byte> reponseRecuCentrale = new List<byte>();
                        ProtocolZenvinix.EncapsulationZenvinix(CMD_ZENVINIX.CONNEXION, trameHexUsersLogin, trameUsersLogin);

                        CMD_ZENVINIX cmdEnCours;
                        cmdEnCours = CMD_ZENVINIX.CONNEXION;
                        sauvegarde_pas_a_pas = cmdEnCours.ToString();
                        reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(trameUsersLogin);

                        contapassoconexao++;



                        // Appending one byte also makes ElementAt(1) exist when the unit answers
                        // with a single NACK byte, so the error-code test below cannot run past
                        // the end.
                        reponseRecuCentrale.Add(0x06); // on rajoute 0x06 q'un stop pour notre exploitation

                        // Login rejected. Codes 0x01 and 0x02 both show S_Question23, and any
                        // other code shows S_Question23B. After the alert, the modal closes, the
                        // link drops and the busy flag clears.
                        if (reponseRecuCentrale.ElementAt(0) == CMD_NACK)
                        {
                            if (reponseRecuCentrale.ElementAt(1) == 0x01)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question23
                                , "OK");

                            }
                            else if (reponseRecuCentrale.ElementAt(1) == 0x02)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question23
                                , "OK");
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question23B
                                , "OK");
                            }
                            await this._navigation.PopModalAsync();
                            _sessionBle.DisconnectToDevice();
                            isCommandBusy = false;
                            return;
                        }


                        // Only after a successful login: the file is erased and rewritten with the
                        // login alone, and the password goes to secure storage. The constructor
                        // then finds a single line and keeps the default until ChargerMotPasse
                        // restores it.
                        String userFile = _configCentrale._nom + " CONFIG.txt";
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserDataEraseFilename(userFile, false);
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData(LoginValue, userFile, false);
                        await EnregistrerMotPasse(userFile, MotPasseValue);


                        // Parses the login reply, including the extra 0x06, into the user data.
                        // That includes the eight rights bytes tested next.
                        this._currConfig._appUsers.UtilisateurFromByte(reponseRecuCentrale);



                        // A user whose eight rights bytes are all zero has no permissions, so the
                        // session is refused with an alert and a disconnect instead of opening an
                        // empty menu.
                        if (this._currConfig._appUsers._droitProfilUtilisateur[0] == 0
                            && this._currConfig._appUsers._droitProfilUtilisateur[1] == 0
                            && this._currConfig._appUsers._droitProfilUtilisateur[2] == 0
                            && this._currConfig._appUsers._droitProfilUtilisateur[3] == 0
                            && this._currConfig._appUsers._droitProfilUtilisateur[4] == 0
                            && this._currConfig._appUsers._droitProfilUtilisateur[5] == 0
                            && this._currConfig._appUsers._droitProfilUtilisateur[6] == 0
                            && this._currConfig._appUsers._droitProfilUtilisateur[7] == 0)
                        {

                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.TabSecUsersTitre, "OK"
                                   );
                            await this._navigation.PopModalAsync();
                            _sessionBle.DisconnectToDevice();
                            isCommandBusy = false;
                            return;
                        }


                        ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);
                        // The date frame is rebuilt in fresh lists, because EncapsulationZenvinix
                        // writes into the output list it is given and reusing the login lists
                        // would mix frames.
                        trameHexUsersLogin = new List<byte>(ProtocolZenvinix.addCMD_DateToBytes());
                        trameUsersLogin = new List<byte>();
                        reponseRecuCentrale = new List<byte>();
                        ProtocolZenvinix.EncapsulationZenvinix(CMD_ZENVINIX.SET_DATE_HEURE, trameHexUsersLogin, trameUsersLogin);
                        cmdEnCours = CMD_ZENVINIX.SET_DATE_HEURE;
                        sauvegarde_pas_a_pas = cmdEnCours.ToString();
                        reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(trameUsersLogin);
                        contapassoconexao++;
                        // From here on, only element 0 is checked for NACK. Without the 0x06
                        // padding, an empty reply would make ElementAt throw and land in the catch
                        // block with SET_DATE_HEURE as the reported step.
                        if (reponseRecuCentrale.ElementAt(0) == CMD_NACK)
                        {
                            await Application.Current.MainPage.DisplayAlert("Erreur de configuration", "Mise à jour de la date échoué"
                                                    , "OK");
                            await this._navigation.PopModalAsync();
                            _sessionBle.DisconnectToDevice();
                            isCommandBusy = false;
                            return;
                        }




                        ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);
                        reponseRecuCentrale = new List<byte>();
                        cmdEnCours = CMD_ZENVINIX.GET_CONFIG_GENERALE;
                        sauvegarde_pas_a_pas = cmdEnCours.ToString();
                        // getConfigGenerale returns an already framed request, so no encapsulation
                        // step is needed. The reply is parsed without a NACK check.
                        reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigGenerale());
                        contapassoconexao++;
                        // General config must be read before the relays, because _modeCentrale
                        // from this reply is passed to the relay parser below and later decides
                        // the slave page.
                        this._currConfig._generale.FromByte(reponseRecuCentrale);


                        reponseRecuCentrale = new List<byte>();
                        cmdEnCours = CMD_ZENVINIX.GET_VERSION;
                        sauvegarde_pas_a_pas = cmdEnCours.ToString();
                        reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getVersion());
                        contapassoconexao++;
                        this._currConfig._generale.VersionFromByte(reponseRecuCentrale);




                        ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);
                        reponseRecuCentrale = new List<byte>();
                        cmdEnCours = CMD_ZENVINIX.GET_CONFIG_RELAY;
                        sauvegarde_pas_a_pas = cmdEnCours.ToString();
                        reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigRelais());
                        contapassoconexao++;
                        // Relay parsing depends on the unit's mode, which determines how many
                        // relay entries _confRelais ends up with.
                        this._currConfig._relais.FromByte(reponseRecuCentrale,this._currConfig._generale._modeCentrale);


                        // Four relays: rebuild the shared RelaisConf list and copy each delay as
                        // hours, minutes and seconds. For example, a delay of 1:02:03 fills the
                        // Relay1TmpInt array with 1, 2, 3.
                        if (this._currConfig._relais._confRelais.Count == 4)
                        {
                            // The list is cleared first so each connection leaves exactly four
                            // entries. Each entry is added blank and then replaced by a clone, so
                            // later edits do not touch _currConfig.
                            SimpleVwMdl.RelaisConf.Clear();

                            for (ushort i = 0; i < 4; i++)
                            {
                                SimpleVwMdl.RelaisConf.Add(new ConfRelais());
                                SimpleVwMdl.RelaisConf.ReplaceAt(i, FuncStatic.Clone(this._currConfig._relais._confRelais.ElementAt(i)));
                            }


                            SimpleVwMdl.Relay1TmpInt[0] = this._currConfig._relais._confRelais.ElementAt(0)._tempoRelais.Hours;
                            SimpleVwMdl.Relay1TmpInt[1] = this._currConfig._relais._confRelais.ElementAt(0)._tempoRelais.Minutes;
                            SimpleVwMdl.Relay1TmpInt[2] = this._currConfig._relais._confRelais.ElementAt(0)._tempoRelais.Seconds;

                            SimpleVwMdl.Relay2TmpInt[0] = this._currConfig._relais._confRelais.ElementAt(1)._tempoRelais.Hours;
                            SimpleVwMdl.Relay2TmpInt[1] = this._currConfig._relais._confRelais.ElementAt(1)._tempoRelais.Minutes;
                            SimpleVwMdl.Relay2TmpInt[2] = this._currConfig._relais._confRelais.ElementAt(1)._tempoRelais.Seconds;


                            SimpleVwMdl.Relay3TmpInt[0] = this._currConfig._relais._confRelais.ElementAt(2)._tempoRelais.Hours;
                            SimpleVwMdl.Relay3TmpInt[1] = this._currConfig._relais._confRelais.ElementAt(2)._tempoRelais.Minutes;
                            SimpleVwMdl.Relay3TmpInt[2] = this._currConfig._relais._confRelais.ElementAt(2)._tempoRelais.Seconds;

                            SimpleVwMdl.Relay4TmpInt[0] = this._currConfig._relais._confRelais.ElementAt(3)._tempoRelais.Hours;
                            SimpleVwMdl.Relay4TmpInt[1] = this._currConfig._relais._confRelais.ElementAt(3)._tempoRelais.Minutes;
                            SimpleVwMdl.Relay4TmpInt[2] = this._currConfig._relais._confRelais.ElementAt(3)._tempoRelais.Seconds;
                        }
                        else
                        {
                            // Two relays: only the first two delay arrays are filled and
                            // RelaisConf is left as it was. Any other count updates no shared
                            // relay data.
                            if (this._currConfig._relais._confRelais.Count == 2)
                            {


                                SimpleVwMdl.Relay1TmpInt[0] = this._currConfig._relais._confRelais.ElementAt(0)._tempoRelais.Hours;
                                SimpleVwMdl.Relay1TmpInt[1] = this._currConfig._relais._confRelais.ElementAt(0)._tempoRelais.Minutes;
                                SimpleVwMdl.Relay1TmpInt[2] = this._currConfig._relais._confRelais.ElementAt(0)._tempoRelais.Seconds;

                                SimpleVwMdl.Relay2TmpInt[0] = this._currConfig._relais._confRelais.ElementAt(1)._tempoRelais.Hours;
                                SimpleVwMdl.Relay2TmpInt[1] = this._currConfig._relais._confRelais.ElementAt(1)._tempoRelais.Minutes;
                                SimpleVwMdl.Relay2TmpInt[2] = this._currConfig._relais._confRelais.ElementAt(1)._tempoRelais.Seconds;
                            }
                        }





                        ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);
                        reponseRecuCentrale = new List<byte>();
                        cmdEnCours = CMD_ZENVINIX.GET_CONFIG_USERS;
                        sauvegarde_pas_a_pas = cmdEnCours.ToString();
                        reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigUsers());
                        contapassoconexao++;
                        // Reads the user configuration into the admin part of _appUsers. No NACK
                        // check is made on this reply.
                        this._currConfig._appUsers.AdminFromByte(reponseRecuCentrale);



                        ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);

                        // Both lists are cleared before the loops refill them, so reconnecting
                        // does not duplicate entries.
                        this._currConfig._groups._confGroups.Clear();
                        this._currConfig._sessions._confSessions.Clear();

                        if (getLogTmpFlag == true)
                        {
                            cmdEnCours = CMD_ZENVINIX.GET_CONFIG_USERS;
                            sauvegarde_pas_a_pas = cmdEnCours.ToString();


                            byte nummSession;
                            // One request per session index, from 0 to NB_MAX_SESSION minus 1. Any
                            // NACK ends the whole connection, because the sessions must be
                            // complete.
                            for (nummSession = 0; nummSession < ConfSession_Cst.NB_MAX_SESSION; nummSession++)
                            {
                                ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);
                                sauvegarde_pas_a_pas2++;
                                reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigSession(nummSession));
                                contapassoconexao++;
                                if (reponseRecuCentrale.ElementAt(0) == CMD_NACK) {

                                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02,
                                    FicLangue.S_DonneesErronee, "OK");
                                    await this._navigation.PopModalAsync();
                                    _sessionBle.DisconnectToDevice();
                                    isCommandBusy = false;
                                    return;
                                }



                                // The status byte is dropped so FromByte sees only the session
                                // payload. The index is set first, so each ConfSession carries its
                                // position.
                                reponseRecuCentrale.RemoveAt(0);

                                ConfSession tmpSession = new ConfSession();
                                tmpSession._numSession = nummSession;
                                tmpSession.FromByte(reponseRecuCentrale);

                                this._currConfig._sessions._confSessions.Add(tmpSession);

                            }


                            cmdEnCours = CMD_ZENVINIX.GET_GROUPE;
                            sauvegarde_pas_a_pas = cmdEnCours.ToString();
                            sauvegarde_pas_a_pas2 = 0;

                            byte nummGroupe;
                            // Groups are read by index from 0 up to NB_MAX_GROUP minus 1, with up
                            // to two extra attempts per index when the reply has no payload.
                            for (nummGroupe = 0; nummGroupe < ConfGroup_Cst.NB_MAX_GROUP; nummGroupe++)
                            {
                                ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);
                                sauvegarde_pas_a_pas2++;
                                reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigGroupe(nummGroupe));
                                contapassoconexao++;
                                // A reply of one byte or less counts as a weak link: the user is
                                // alerted and the same request is sent again. The second check
                                // below allows one more try, so there are at most three sends per
                                // index.
                                if (reponseRecuCentrale.Count <= 1)
                                {
                                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur,
                                    "Check SIGNAL POWER", "OK");

                                    reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigGroupe(nummGroupe));
                                    contapassoconexao++;
                                }


                                if (reponseRecuCentrale.Count <= 1)
                                {
                                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur,
                                    "Check SIGNAL POWER", "OK");


                                    reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigGroupe(nummGroupe));
                                    contapassoconexao++;
                                }

                                // A NACK whose next two bytes, read big-endian, equal 10010 ends
                                // the group loop normally and keeps the groups read so far. Any
                                // other NACK aborts the connection.
                                if (reponseRecuCentrale.ElementAt(0) == CMD_NACK)
                                {

                                    // For example, bytes 0x27 and 0x1A give (0x27 << 8) | 0x1A =
                                    // 10010. This needs at least three bytes in the reply, or
                                    // ElementAt throws into the catch block.
                                    if (((reponseRecuCentrale.ElementAt(1) << 8) | (reponseRecuCentrale.ElementAt(2))) == 10010)
                                    {
                                        break;
                                    }
                                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02,
                                    FicLangue.S_DonneesErronee, "OK");
                                    await this._navigation.PopModalAsync();
                                    _sessionBle.DisconnectToDevice();
                                    isCommandBusy = false;
                                    return;
                                }




                                // The status byte is removed before parsing, as for sessions.
                                reponseRecuCentrale.RemoveAt(0);

                                ConfGroup tmpGroupp = new ConfGroup();


                                tmpGroupp.FromByte(reponseRecuCentrale);



                                // The name is formatted and then fitted to the group name size
                                // before being stored back. This runs for every group.
                                s = FicLangue.formatM2000GrpTaille(FicLangue.formatM2000nom(tmpGroupp._nom));

                                tmpGroupp._nom = s;

                                // Only the three known identifier types are kept as they are. Any
                                // other value is replaced by BADGE, so every group stored has a
                                // recognised type.
                                if (tmpGroupp._typeIdentifiant == ConfGroup_Cst.E_TypeIdentifiant.BADGE ||
                                tmpGroupp._typeIdentifiant == ConfGroup_Cst.E_TypeIdentifiant.EMETTEUR ||
                                tmpGroupp._typeIdentifiant == ConfGroup_Cst.E_TypeIdentifiant.BADGE_EMETTEUR)
                                {
                                    this._currConfig._groups._confGroups.Add(tmpGroupp);
                                }
                                else
                                {
                                    tmpGroupp._typeIdentifiant = ConfGroup_Cst.E_TypeIdentifiant.BADGE;
                                    this._currConfig._groups._confGroups.Add(tmpGroupp);
                                }

                            }
                        }

                        ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);

                        if (getLogTmpFlag == true)
                        {
                            // The time slots are numbered from 1 to NB_MAX_PLAGE_HORAIRE
                            // inclusive, unlike the zero-based session and group loops. The same
                            // retry rule of at most three sends applies.
                            this._currConfig._plageHorairesList.Clear();
                            cmdEnCours = CMD_ZENVINIX.GET_PLAGE_HORAIRE;
                            sauvegarde_pas_a_pas = cmdEnCours.ToString();
                            sauvegarde_pas_a_pas2 = 0;


                            byte nummPlages;
                            for (nummPlages = 1; nummPlages <= PlgHoraire_Cst.NB_MAX_PLAGE_HORAIRE; nummPlages++)
                            {
                                ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);
                                reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigPlageHoraire(nummPlages));
                                contapassoconexao++;
                                sauvegarde_pas_a_pas2++;

                                if (reponseRecuCentrale.Count <= 1)
                                {
                                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur,
                                    "Check SIGNAL POWER", "OK");

                                    reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigPlageHoraire(nummPlages));
                                    contapassoconexao++;
                                }
                                if (reponseRecuCentrale.Count <= 1)
                                {
                                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur,
                                    "Check SIGNAL POWER", "OK");



                                    reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigPlageHoraire(nummPlages));
                                    contapassoconexao++;
                                }

                                // A NACK on any slot aborts the connection. Unlike the group loop,
                                // there is no early-end code here.
                                if (reponseRecuCentrale.ElementAt(0) == CMD_NACK)
                                {
                                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02,
                                    FicLangue.S_DonneesErronee, "OK");
                                    await this._navigation.PopModalAsync();
                                    _sessionBle.DisconnectToDevice();
                                    isCommandBusy = false;
                                    return;
                                }

                                reponseRecuCentrale.RemoveAt(0);

                                PlageHoraire tmpPlage = new PlageHoraire();
                                tmpPlage.FromByte(reponseRecuCentrale);



                                // Names are normalised the same way as group names, but with the
                                // time slot length formatter.
                                s = FicLangue.formatM2000PlageHorTaille(FicLangue.formatM2000nom(tmpPlage._nom));
                                tmpPlage._nom = s;
                                this._currConfig._plageHorairesList.Add(tmpPlage);

                            }
                        }

                        cmdEnCours = CMD_ZENVINIX.GET_JOUR_PERIODE_FERIE;
                        sauvegarde_pas_a_pas = cmdEnCours.ToString();
                        ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);
                        if (getLogTmpFlag == true)
                        {
                            // A single request returns all holiday days and periods. It uses the
                            // same retry pattern and NACK abort as the loops above.
                            reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getJoursPeriodesFerier());
                            contapassoconexao++;

                            if (reponseRecuCentrale.Count <= 1)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur,
                                "Check SIGNAL POWER", "OK");

                                reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getJoursPeriodesFerier());
                                contapassoconexao++;
                            }
                            if (reponseRecuCentrale.Count <= 1)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur,
                                "Check SIGNAL POWER", "OK");

                                reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getJoursPeriodesFerier());
                                contapassoconexao++;
                            }

                            if (reponseRecuCentrale.ElementAt(0) == CMD_NACK)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02,
                                FicLangue.S_DonneesErronee, "OK");
                                await this._navigation.PopModalAsync();
                                _sessionBle.DisconnectToDevice();
                                isCommandBusy = false;
                                return;
                            }


                            reponseRecuCentrale.RemoveAt(0);


                            // Both lists are cleared before FromBytes, so the parser fills them
                            // from empty and reconnecting does not append duplicates.
                            this._currConfig._feriers._joursList.Clear();
                            this._currConfig._feriers._periodesList.Clear();
                            this._currConfig._feriers.FromBytes(reponseRecuCentrale);


                        }
                        // Special days follow the same protocol as holidays. This block also
                        // pushes one extra progress update before the NACK test.
                        cmdEnCours = CMD_ZENVINIX.GET_JOUR_PERIODE_SPECIAL;
                        sauvegarde_pas_a_pas = cmdEnCours.ToString();
                        ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);
                        if (getLogTmpFlag == true)
                        {
                            reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getJoursPeriodesSpeciaux());
                            contapassoconexao++;

                            if (reponseRecuCentrale.Count <= 1)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur,
                                "Check SIGNAL POWER", "OK");





                                reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getJoursPeriodesSpeciaux());
                                contapassoconexao++;
                            }
                            if (reponseRecuCentrale.Count <= 1)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur,
                                "Check SIGNAL POWER", "OK");


                                reponseRecuCentrale = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getJoursPeriodesSpeciaux());
                                contapassoconexao++;
                            }
                            ProgressLoadBar((double)contapassoconexao / (double)noPassosMax, 50);
                            if (reponseRecuCentrale.ElementAt(0) == CMD_NACK)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02,
                                FicLangue.S_DonneesErronee, "OK");
                                await this._navigation.PopModalAsync();
                                _sessionBle.DisconnectToDevice();
                                isCommandBusy = false;
                                return;
                            }



                            reponseRecuCentrale.RemoveAt(0);


                            this._currConfig._speciaux._joursList.Clear();
                            this._currConfig._speciaux._periodesList.Clear();
                            this._currConfig._speciaux.FromBytes(reponseRecuCentrale);
                        }

                        // The eight rights bytes are packed big-endian into two 32-bit words. For
                        // example, bytes 0x01,0x00,0x00,0x80 give droitsHaut = 0x01000080, and
                        // bytes 4 to 7 form droitsBas in the same way.
                        uint droitsHaut = (uint)this._currConfig._appUsers._droitProfilUtilisateur[0] << 24
                            | (uint)this._currConfig._appUsers._droitProfilUtilisateur[1] << 16
                            | (uint)this._currConfig._appUsers._droitProfilUtilisateur[2] << 8
                            | (uint)this._currConfig._appUsers._droitProfilUtilisateur[3];
                        uint droitsBas = (uint)this._currConfig._appUsers._droitProfilUtilisateur[4] << 24
                            | (uint)this._currConfig._appUsers._droitProfilUtilisateur[5] << 16
                            | (uint)this._currConfig._appUsers._droitProfilUtilisateur[6] << 8
                            | (uint)this._currConfig._appUsers._droitProfilUtilisateur[7];

                        // Profile number 0 opens an administrator session, and any other number
                        // opens a user session. Both carry the packed rights, which
                        // checkflagstatus tests below.
                        if (this._currConfig._appUsers._numProfilUtilisateur == 0)
                        {

                            _sessionUser.SetSession(this.LoginValue, this.MotPasseValue, this._configCentrale._nom, ConstSession.Type.ADMINISTRATEUR, droitsHaut, droitsBas, this._currConfig._generale._version);
                        }
                        else
                        {

                            _sessionUser.SetSession(this.LoginValue, this.MotPasseValue, this._configCentrale._nom, ConstSession.Type.UTILISATEUR, droitsHaut, droitsBas, this._currConfig._generale._version);
                        }

                        // On a unit's first connection the whole main page is replaced by the
                        // general-configuration wizard instead of a detail page. The pop is not
                        // awaited on this path.
                        if (this._configCentrale._isFirstConnexion)
                        {
                            Application.Current.MainPage = new MyAppNavigationPage(new WizardConfigGeneraleVw())
                            {
                                BarBackgroundColor = Color.FromHex("#204474")
                            };
                            this._navigation.PopModalAsync();
                        }
                        else
                        {
                            // For non-first connections the detail page is chosen by priority. A
                            // slave unit always gets the config page. Otherwise the first rights
                            // flag present in this order wins, and the languages page is the
                            // fallback.
                            Page PageTmp;
                            if (this._currConfig._generale._modeCentrale.ModeEnum == ConfCentrale_Cst.E_ModeM2000.SLAVE)
                            {
                                PageTmp = new GestionConfigCentraleVw();
                            }
                            else
                            if (_sessionUser.checkflagstatus(ConfSession_Cst.USERMANAGEMENTFLAG))
                            {
                                PageTmp = new GestionBddCentralUsersVw();
                            }
                            else
                            if (_sessionUser.checkflagstatus(ConfSession_Cst.BACKUPFLAG))
                            {
                                PageTmp = new GererBddVw();
                            }
                            else
                            if (_sessionUser.checkflagstatus(ConfSession_Cst.BACKUPLOGFLAG))
                            {
                                PageTmp = new GestionHistoriqueVw();
                            }
                            else
                            if (_sessionUser.checkflagstatus(ConfSession_Cst.RELAYACTIVATIONFLAG))
                            {
                                PageTmp = new CommandesVw();
                            }
                            else
                            if (_sessionUser.checkflagstatus(ConfSession_Cst.TIMESLOTMANAGEMENTFLAG))
                            {
                                PageTmp = new GestionGlobalePlagesHorairesVw();
                            }
                            else
                            if (_sessionUser.checkflagstatus(ConfSession_Cst.GROUPMANAGEMENTFLAG))
                            {
                                PageTmp = new GestionGroupesBddVw();
                            }
                            else
                            {
                                PageTmp = new LanguesVw();
                            }


                            // Only the Detail of the shared master page is replaced, so the menu
                            // stays. The modal connection page is closed afterwards.
                            BaseConfCentralVwMdl._masterPage.Detail = new MyAppNavigationPage(PageTmp)
                            {
                                BarBackgroundColor = Color.FromHex("#204474")
                            };

                            await this._navigation.PopModalAsync();
                        }


                    }
                    else
                    {
                        // Reached only if the connection task ends cancelled without throwing. No
                        // disconnect or pop is done on this path.
                        await Application.Current.MainPage.DisplayAlert("Erreur de connexion", "Erreur de connexion Bluetooth"
                                              , "OK");
                    }
                }
                catch (Exception e)
                {

                    // The message ends with the name of the last command started, for example "...
                    // * GET_VERSION", to show which exchange raised the exception.
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur,
                            FicLangue.S_Question17 + " * " + sauvegarde_pas_a_pas, "OK");

                    // Pops every modal page, not just this one, so the user is left on the
                    // underlying page after a failure.
                    while (this._navigation.ModalStack.Count > 0)
                    {
                        await this._navigation.PopModalAsync();
                    }
                    _sessionBle.DisconnectToDevice();
                }

                // Cleared once both the success path and the exception path are done. The
                // early-return paths clear it themselves before returning.
                isCommandBusy = false;
            }
        }

        public Command DeConnexionCommand { get; set; }

        /// <summary>
        /// Ends the session and shows the home page. The work is posted to the main thread, so the
        /// Task finishes before the dialog is answered.
        /// </summary>
        public async Task DeconnexionCentrale()
        {

            if (isCommandBusy == false)
            {
                isCommandBusy = true;



                isCommandBusy = false;
            }


            // Uses the singletons directly rather than the base-class fields, so the lambda works
            // on the same global session and BLE link.
            SessionUser sessionUser = SessionUser.Instance;
            BluetoothLib sessionBle = BluetoothLib.Instance;

            bool ordreDeco = true;


            // Queued on the UI thread because it shows a dialog and replaces MainPage.
            Device.BeginInvokeOnMainThread(async () => {
                // Confirmation is asked only for an active session. Otherwise ordreDeco stays true
                // and the reset runs at once.
                if (sessionUser._isSessionActive == true)
                {
                    ordreDeco = await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question17,
                     FicLangue.DeconnexionString + " ?", FicLangue.S_OUI, FicLangue.S_NON);

                }
                // When confirmed, the link is dropped and the session reset before a new
                // master-detail page with the home page replaces the whole UI.
                if (ordreDeco == true)
                {
                    sessionBle.DisconnectToDevice();
                    sessionUser.ResetSession();
                    Application.Current.MainPage = new MasterDetailPageVw()
                    {
                        Detail = new MyAppNavigationPage(new HomePageVw()) { BarBackgroundColor = Color.FromHex("#204474") }
                    };
                }
            });
        }

        /// <summary>
        /// Keeps the button state in step with both validity flags. The setters call it after every
        /// change, so one bad field disables the button.
        /// </summary>
        void EnableDisableConnexionButton()
        {
            if (this._isLoginValueOK == true && this._isMotPasseValueOK == true)
            {
                this.IsConnexionButtonEnabled = true;
            }
            else
            {
                this.IsConnexionButtonEnabled = false;
            }
        }
        /// <summary>
        /// Handler for BLE link loss. It always resets the session and returns to the home screen
        /// only if a session was open.
        /// </summary>
        void OnBleDisconnection(object sender, EventArgs ev)
        {

            // Read before ResetSession, so the decisions below use the state at the moment the
            // link dropped.
            bool IsSessionActive = _sessionUser._isSessionActive;
            if (IsSessionActive == true)
            {
                // On iOS, an active session also sets the static quitterApp flag on SimpleVwMdl
                // before returning home.
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                {
                    SimpleVwMdl.quitterApp = true;
                }
            }
            // Runs even when no session was active, so a drop during the connection sequence also
            // leaves the session reset.
            this._sessionUser.ResetSession();
            if (IsSessionActive == true)
            {
                MyAppNavigationPage.retourAccueilLostCom();
            }
        }




    }

}
