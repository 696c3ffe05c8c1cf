/*
 * Drives the central unit's general-settings screen. It switches two embedded form view models
 * between read-only and editable, gathers their data over MessagingCenter, checks the admin login
 * and password lengths, and writes the general and user settings to the device over BLE. Form data
 * arrives asynchronously through the ...DataRESULT subscriptions, which fill _configFormulaire and
 * set received flags. ValiderConfigGenerale polls those flags after it broadcasts its ...DataCMD
 * requests. Every command is guarded by the shared SimpleVwMdl.isCommandBusy flag, and each path
 * clears that flag before leaving; cleanUp drops the five subscriptions made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.ObjetModifie;
using m2000bt.ViewModel._Base;
using m2000bt.ViewModel.FormulaireView;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionConfigCentrale
{
    /// <summary>
    /// Uses _navigation, _sessionBle and _currConfig from the base class; _currConfig is changed
    /// only after the device has accepted each write.
    /// </summary>
    class ConfigGeneraleVwMdl : BaseConfCentralVwMdl
    {
        public ICommand EditCommand { private set; get; }
        public ICommand ValidCommand { private set; get; }
        public ICommand ActiveValidCommand { private set; get; }

        /// <summary>
        /// Latest validity reported by each form through its ...ValidButtonCMD message; the
        /// ConfigCentralActiveSave handler reads only the general one, while
        /// EnableDisableValidButton requires both.
        /// </summary>
        private bool isFormValidConfigGenerale = false;
        private bool isFormValidConfigUser = false;

        private bool _isValidButtonEnabled;
        public bool IsValidButtonEnabled
        {
            get
            {
                return _isValidButtonEnabled;
            }

            set
            {
                if (_isValidButtonEnabled != value)
                {
                    _isValidButtonEnabled = value;
                    RaisePropertyChanged("IsValidButtonEnabled");
                }
            }
        }

        private bool _isFormulaireEnable;
        public bool IsFormulaireEnable
        {
            get { return _isFormulaireEnable; }
            set
            {
                // The equality check means repeated assignments of the same value neither notify
                // the view nor re-send the two status messages.
                if (_isFormulaireEnable != value)
                {
                    _isFormulaireEnable = value;
                    RaisePropertyChanged("IsFormulaireEnable");
                    // Both forms receive every change, so their fields lock and unlock together.
                    MessagingCenter.Send<object, Boolean>(this, "FormConfigGeneraleFormEnableStatusCMD", IsFormulaireEnable);
                    MessagingCenter.Send<object, Boolean>(this, "FormConfigUserAdminEnableStatusCMD", IsFormulaireEnable);
                }
            }
        }


        //variable de reception de la page formulaire
        private Boolean _isFormConfigGeneraleReceived = false;
        /// <summary>
        /// Set by the RESULT handlers; ValiderConfigGenerale waits until both are true before
        /// reading _configFormulaire.
        /// </summary>
        private Boolean _isFormConfigUserReceived = false;

        /// <summary>
        /// Assembled from the two form replies and copied into _currConfig only after the device
        /// accepts each part.
        /// </summary>
        private ConfM2000 _configFormulaire = new ConfM2000();

        public ConfigGeneraleVwMdl(INavigation nav)
        {
            _navigation = nav;
            // The backing field is already false, so this assignment raises no notification and
            // sends no status messages.
            IsFormulaireEnable = false;

            ActiveValidCommand = new Command(async () => { ActiveValidConfigGenerale(); });

            EditCommand = new Command(async () => { await EditerConfigGenerale(); });

            ValidCommand = new Command(async () => { await ValiderConfigGenerale(); });

            ResetM2000Command = new Command(async () => { await ResetM2000(); });

            ClearLogCommand = new Command(async () => { await ClearLogM2000(); });

            IsValidButtonEnabled = false;

            //reception de la page formulaire
            MessagingCenter.Subscribe<FormConfigGeneraleVwMdl, ConfGenerale>(this, "FormConfigGeneraleDataRESULT", (sender, arg) =>
            {
                _configFormulaire._generale = arg;
                _isFormConfigGeneraleReceived = true;

            });

            //reception de la page formulaire
            MessagingCenter.Subscribe<FormConfigUserAdminVwMdl, ConfAppUsers>(this, "FormConfigUserAdminDataRESULT", (sender, arg) =>
            {
                _configFormulaire._appUsers = arg;
                _isFormConfigUserReceived = true;

            });

            MessagingCenter.Subscribe<FormConfigGeneraleVwMdl>(this, "FormConfigGeneraleValidButtonCMD", (sender) =>
            {
                isFormValidConfigGenerale = sender.IsValidButtonEnabled;

            });
            MessagingCenter.Subscribe<FormConfigUserAdminVwMdl>(this, "FormConfigUserAdminValidButtonCMD", (sender) =>
            {
                isFormValidConfigUser = sender.IsValidButtonEnabled;

            });

            //reception event MenuCentrale
            MessagingCenter.Subscribe<Object>(this, "ConfigCentralActiveSave", (sender) =>
            {
                // When the central-unit menu allows a save, the Valid button follows the general
                // form's validity alone.
                IsValidButtonEnabled = isFormValidConfigGenerale;
            });
        }

        /// <summary>
        /// Removes each subscription made in the constructor, using the same message name and type
        /// arguments it was registered with.
        /// </summary>
        public void cleanUp()
        {
            //annulation de la subscription du viewmodel
            MessagingCenter.Unsubscribe<FormConfigGeneraleVwMdl, ConfGenerale>(this, "FormConfigGeneraleDataRESULT");
            MessagingCenter.Unsubscribe<FormConfigUserAdminVwMdl, ConfAppUsers>(this, "FormConfigUserAdminDataRESULT");

            MessagingCenter.Unsubscribe<FormConfigGeneraleVwMdl>(this, "FormConfigGeneraleValidButtonCMD");
            MessagingCenter.Unsubscribe<FormConfigUserAdminVwMdl>(this, "FormConfigUserAdminValidButtonCMD");

            MessagingCenter.Unsubscribe<Object>(this, "ConfigCentralActiveSave");
        }

        #region ActiveValidConfigGenerale
        public void ActiveValidConfigGenerale()
        {
            IsValidButtonEnabled = true;
        }
        #endregion

        #region EnableDisableValidButton
        /// <summary>
        /// Validation is enabled only when both forms last reported themselves valid; general true
        /// with user false gives false.
        /// </summary>
        public void EnableDisableValidButton()
        {
            //verification des formulaires
            if ((isFormValidConfigGenerale == true) &&
                (isFormValidConfigUser == true))
            {
                IsValidButtonEnabled = true;
                return;
            }
            IsValidButtonEnabled = false;

        }
        #endregion

        #region EditerConfigGenerale
        public async Task EditerConfigGenerale()
        {
            // The request is ignored while any command guarded by the shared busy flag is running.
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;

                // Unlocks both forms through the broadcast in the IsFormulaireEnable setter.
                IsFormulaireEnable = true;

                //on attend que le formulaire soit creer
                await Task.Delay(1);
                // The busy flag is released only after a one-millisecond yield that follows the
                // enable broadcast.
                SimpleVwMdl.isCommandBusy = false;
            }
        }
        #endregion

        #region ValiderConfigGenerale
        public async Task ValiderConfigGenerale()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;

                // Asks both forms to publish their data; the replies come back through the RESULT
                // subscriptions set up in the constructor.
                MessagingCenter.Send<Object>(this, "FormConfigGeneraleDataCMD");
                MessagingCenter.Send<Object>(this, "FormConfigUserAdminDataCMD");

                // Waits one second, then polls every millisecond until both replies have been
                // stored.
                await Task.Delay(1000);

                do
                {
                    await Task.Delay(1);
                } while ((_isFormConfigGeneraleReceived == false) || (_isFormConfigUserReceived == false));

                // The admin login must have a count from 1 to 20; a count of 0 or 21 shows
                // S_Question21 and ends the command with the busy flag cleared.
                if (_configFormulaire._appUsers._loginAdmin.Count() > 20 || _configFormulaire._appUsers._loginAdmin.Count() < 1)
                {
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question21, "OK");
                    SimpleVwMdl.isCommandBusy = false;
                    return;
                }

                // The same 1 to 20 bound applies to the admin password, with S_Question22 as the
                // message.
                if (_configFormulaire._appUsers._passAdmin.Count() > 20 || _configFormulaire._appUsers._passAdmin.Count() < 1)
                {
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question22, "OK");
                    SimpleVwMdl.isCommandBusy = false;
                    return;
                }

                try
                {
                    // General settings go first, wrapped by EncapsulationZenvinix into sendTrame
                    // as a SET_CONFIG_GENERALE frame.
                    var bufferTosend = _configFormulaire._generale.ToByte();
                    var sendTrame = new List<byte>(); // creation du buffer pour l'envoi de donnees
                    Model.Communication.ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_CONFIG_GENERALE, bufferTosend, sendTrame);      // fonction permettant d'encapsuler les donnees a envoyer
                    var ret = await _sessionBle.SendZenvinixDataOverBle(sendTrame);

                    //la centrale renvoi une erreur
                    if (ret.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        // A NACK as the first reply byte stops the command before anything is
                        // stored locally, and also disables the Valid button.
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question03, "OK");
                        SimpleVwMdl.isCommandBusy = false;
                        IsValidButtonEnabled = false;
                        return;
                    }

                    // The local general settings are updated as soon as the device accepts them,
                    // so they are kept even if the users write below is rejected.
                    _currConfig._generale = _configFormulaire._generale;

                    //***********************Ecriture appUsers*****************
                    bufferTosend = _configFormulaire._appUsers.AdminToByte();
                    sendTrame = new List<byte>(); // creation du buffer pour l'envoi de donnees
                    // Admin credentials go out in a second frame, SET_CONFIG_USERS, built from
                    // AdminToByte.
                    Model.Communication.ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_CONFIG_USERS, bufferTosend, sendTrame);      // fonction permettant d'encapsuler les donnees a envoyer
                    ret = await _sessionBle.SendZenvinixDataOverBle(sendTrame);

                    //La centrale renvoi une erreur.
                    if (ret.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        // On this NACK the general settings are already written and stored, while
                        // _currConfig._appUsers keeps its previous value.
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question04, "OK");
                        SimpleVwMdl.isCommandBusy = false;
                        IsValidButtonEnabled = false;
                        return;
                    }
                    //***********************Ecriture appUsers fin*****************

                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_ConfigurationSauvegarde, FicLangue.S_OK);

                    // Stored only after the success alert is closed; the forms are then locked
                    // again through IsFormulaireEnable.
                    _currConfig._appUsers = _configFormulaire._appUsers;

                    IsFormulaireEnable = false;
                }
                catch (System.Exception ex)
                {
                    // Any exception during the exchange shows the same message as a rejected
                    // general write, then falls through to release the busy flag and disable the
                    // button.
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question03, "OK");
                }
                SimpleVwMdl.isCommandBusy = false;
                IsValidButtonEnabled = false;
            }
        }
        #endregion

        #region ClearLogM2000
        public ICommand ClearLogCommand { private set; get; }

        public async Task ClearLogM2000()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;

                // The log is cleared only if the user answers yes to the confirmation.
                var t = await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question49 + " ?", FicLangue.S_OUI, FicLangue.S_NON);
                if (t)
                {
                    // ClearLOG_CMD_M2000 returns a ready frame, so no separate encapsulation step
                    // is done here.
                    var bufferTosend = Model.Communication.ProtocolZenvinix.ClearLOG_CMD_M2000();

                    var ret = await _sessionBle.SendZenvinixDataOverBle(bufferTosend);

                    //La centrale ne renvoie pas d'erreur
                    if (ret.ElementAt(0) != ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        // Success is reported only when the first reply byte is not a NACK; on a
                        // NACK nothing is shown.
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question49 + " OK", FicLangue.S_OUI);
                    }
                }

                SimpleVwMdl.isCommandBusy = false;

            }
        }
        #endregion


        #region reset config centrale
        public ICommand ResetM2000Command { private set; get; }

        public async Task ResetM2000()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;

                // The reset runs only if the user answers yes to the warning built from
                // S_Question00 and S_Question01.
                var t = await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question00 + FicLangue.S_Question01, FicLangue.S_OUI, FicLangue.S_NON);
                if (t)
                {

                    var bufferTosend = Model.Communication.ProtocolZenvinix.resetM2000();
                    // The reset goes through the lower-level BLE layer: the frame is wrapped,
                    // BufferTX's bytes are sent, then the complete-frame flag is cleared, and no
                    // reply is awaited.
                    _sessionBle._protocoleBle.EncapsulationBle(bufferTosend);
                    await _sessionBle.sendDataBle(_sessionBle._protocoleBle.BufferTX._trameBuffer);
                    _sessionBle._protocoleBle.ResetTrameCompleteFlag();

                    // After sending, the protocol state is reset and the BLE link closed.
                    ProtocolZenvinix.reset();

                    _sessionBle.DisconnectToDevice();

                    // Replaces the whole main page with a new master-detail page whose detail is
                    // the home page, which discards the current navigation stack.
                    Application.Current.MainPage = new MasterDetailPageVw()
                    {
                        Detail = new MyAppNavigationPage(new HomePageVw())
                        {
                            BarBackgroundColor = Color.FromHex("#204474"),

                        }
                    };
                }
                // Reached whether or not the user confirmed, so the busy flag is always released.
                SimpleVwMdl.isCommandBusy = false;
            }
        }
        #endregion
    }
}
