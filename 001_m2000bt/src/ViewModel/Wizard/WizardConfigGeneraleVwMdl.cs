/*
 * Drives the wizard step that edits and saves the central unit's general settings and admin users.
 * It talks to the two form view models only through MessagingCenter. The edit command unlocks both
 * forms by broadcasting the enable state, and the forms report their validity and, when asked,
 * send back their data, which is gathered in _configFormulaire. The valid command requests both
 * results and waits for both, then sends the general block and then the users block over BLE,
 * committing each to the shared configuration only once it is not refused. It finally navigates
 * according to the central's mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.ObjetModifie;
using m2000bt.View.Wizard;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Contracts;

using m2000bt.View.MasterDetailConfiguration;
using System.Threading.Tasks;

using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.ViewModel.FormulaireView;
using m2000bt.ViewModel._Base;

namespace m2000bt.ViewModel.Wizard
{
    public class WizardConfigGeneraleVwMdl : BaseConfCentralVwMdl
    {
        #region VARIABLE
        /// <summary>
        /// Last validity reported by each form through its ValidButtonCMD message;
        /// EnableDisableValidButton needs both to be true.
        /// </summary>
        private bool isFormValidConfigGenerale = false;
        private bool isFormValidConfigUser = false;
        /// <summary>
        /// Set by the DataRESULT handlers; ValiderConfigGenerale waits until both are true before
        /// reading _configFormulaire.
        /// </summary>
        private bool _isFormConfigGeneraleReceived = false;
        private bool _isFormConfigUserReceived = false;

        /// <summary>
        /// Staging configuration filled from the forms' results; its parts reach _currConfig only
        /// after the central accepts each one.
        /// </summary>
        private ConfM2000 _configFormulaire = new ConfM2000();
        #endregion

        #region BINDING VALEUR
        public ICommand EditCommand { get; private set; }
        public ICommand ValidCommand { get; private set; }

        bool _isValidButtonEnabled { get; set; }
        public bool IsValidButtonEnabled
        {
            get { return _isValidButtonEnabled; }
            set
            {
                if (_isValidButtonEnabled != value)
                {
                    _isValidButtonEnabled = value;
                    RaisePropertyChanged("IsValidButtonEnabled");
                }
            }
        }

        bool _isFormulaireEnable { get; set; }
        /// <summary>
        /// Changing this value also tells both forms to lock or unlock their fields; assigning the
        /// current value again sends nothing.
        /// </summary>
        public bool IsFormulaireEnable
        {
            get { return _isFormulaireEnable; }
            set
            {
                if (_isFormulaireEnable != value)
                {
                    _isFormulaireEnable = value;
                    RaisePropertyChanged("IsFormulaireEnable");

                    // Envoi INFO sessionBle à formGeneral
                    MessagingCenter.Send<object, bool>(this, "FormConfigGeneraleFormEnableStatusCMD", IsFormulaireEnable);
                    // Envoi INFO sessionBle à formUser
                    MessagingCenter.Send<object, bool>(this, "FormConfigUserAdminEnableStatusCMD", IsFormulaireEnable);
                }
            }
        }
        #endregion

        public WizardConfigGeneraleVwMdl(INavigation nav)
        {
            _navigation = nav;

            // The backing field already starts false, so this assignment changes nothing and no
            // enable message reaches the forms.
            IsFormulaireEnable = false;


            EditCommand = new Command(async () =>
            {
				//Affichage du formulaire Editable
				await EditerConfigGenerale();
            });
            ValidCommand = new Command(async () =>
            {
				//Enregistrement des données saisie sur le formulaire
                await ValiderConfigGenerale();
            });
            IsValidButtonEnabled = false;

            // The forms answer the DataCMD requests sent by ValiderConfigGenerale here, each
            // replacing its own part of the staging configuration.
            MessagingCenter.Subscribe<FormConfigGeneraleVwMdl, ConfGenerale>
                (this, "FormConfigGeneraleDataRESULT", (sender, arg) => { 
                _configFormulaire._generale = arg;
                _isFormConfigGeneraleReceived = true; });
            MessagingCenter.Subscribe<FormConfigUserAdminVwMdl, ConfAppUsers>
                (this, "FormConfigUserAdminDataRESULT", (sender, arg) => { 
                _configFormulaire._appUsers = arg; 
                _isFormConfigUserReceived = true; });

            MessagingCenter.Subscribe<FormConfigGeneraleVwMdl>
                (this, "FormConfigGeneraleValidButtonCMD",
                                            (sender) => { isFormValidConfigGenerale = sender.IsValidButtonEnabled; });
            MessagingCenter.Subscribe<FormConfigUserAdminVwMdl>
                (this, "FormConfigUserAdminValidButtonCMD",
                                            (sender) => { isFormValidConfigUser = sender.IsValidButtonEnabled; });

            // On this signal the save button follows the general form's validity alone; the user
            // form's flag is not considered.
            MessagingCenter.Subscribe<object>(this, "ConfigCentralActiveSave", (sender) =>
            {
                IsValidButtonEnabled = isFormValidConfigGenerale;
            });
        }

        /// <summary>
        /// Returns to the home page after a BLE disconnection; any exception thrown by that
        /// navigation is ignored.
        /// </summary>
        private void OnBleDisconnection(object sender, EventArgs ev)
        {
            try
            {
                MyAppNavigationPage.retourAccueil();
            }
            catch (Exception)
            {
            }
        }

        #region CLOSE PAGE
        /// <summary>
        /// Désabonnement des messages envoyés par les autres VM
        /// </summary>
        /// 
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<FormConfigGeneraleVwMdl, ConfGenerale>(this, "FormConfigGeneraleDataRESULT");
            MessagingCenter.Unsubscribe<FormConfigUserAdminVwMdl, ConfAppUsers>(this, "FormConfigUserAdminDataRESULT");
            MessagingCenter.Unsubscribe<FormConfigGeneraleVwMdl>(this, "FormConfigGeneraleValidButtonCMD");
            MessagingCenter.Unsubscribe<FormConfigUserAdminVwMdl>(this, "FormConfigUserAdminValidButtonCMD");
        }
        #endregion

        /// <summary>
        /// The button is enabled only when both forms are valid; for example, a valid general form
        /// with an invalid user form gives false.
        /// </summary>
        public void EnableDisableValidButton()
        {
            if ((isFormValidConfigGenerale) && (isFormValidConfigUser))
                IsValidButtonEnabled = true;
            else
                IsValidButtonEnabled = false;
        }

        #region METHODS EDIT/VALID
        /// <summary>
        /// Comme son nom l'indique, cette méhode permet d'editer le formulaire
        /// 
        /// </summary>
        /// <returns>The config generale.</returns>
        public async Task EditerConfigGenerale()
        {
            // isCommandBusy is static in SimpleVwMdl, so while any view model's command is running
            // this call does nothing.
            if (!isCommandBusy)
            {
                isCommandBusy = true;

                IsFormulaireEnable = true;

                await Task.Delay(1);
                isCommandBusy = false;
            }
        }

        /// <summary>
        /// Cette méthode permet de sauvegarder les paramètres saisie dans le formulaire,
        /// de les envoyer à la centrale et lance la page de configuration des plages horaires
        /// ou des relais selon le choix de l'utilisateur
        /// </summary>
        /// <returns>The valider config generale.</returns>
        public async Task ValiderConfigGenerale()
        {
            if (!isCommandBusy)
            {
                isCommandBusy = true;
                // transfer information sessionBle du formulaire 
                MessagingCenter.Send<object>(this, "FormConfigGeneraleDataCMD");
                // After both requests go out, the loop below polls every millisecond until both
                // DataRESULT handlers have set their flags.
                MessagingCenter.Send<object>(this, "FormConfigUserAdminDataCMD");

                while ((!_isFormConfigGeneraleReceived) || (!_isFormConfigUserReceived)) await Task.Delay(1);

                try
                {
                    // The general block is serialized and wrapped by EncapsulationZenvinix under
                    // SET_CONFIG_GENERALE into the empty list passed last, and that list is what
                    // goes over BLE.
                    var generaleData = _configFormulaire._generale.ToByte();
                    var encapsulatedData = new List<byte>();
                    ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_CONFIG_GENERALE, generaleData, encapsulatedData);
                    var reponse = await _sessionBle.SendZenvinixDataOverBle(encapsulatedData);
                    // Only the first byte of the answer is checked; a NACK shows the alert, frees
                    // the busy flag and stops before anything is committed or the users are sent.
                    // An empty answer makes ElementAt throw, ending in the catch below.
                    if (reponse.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question03, "OK");
                        isCommandBusy = false;
                        return;
                    }

                    // The general part is committed here, so a later refusal of the users block
                    // leaves the new general settings with the previous users.
                    _currConfig._generale = _configFormulaire._generale;

                    // Only the admin part of the users is serialized, through AdminToByte, and
                    // sent under SET_CONFIG_USERS with the same NACK handling.
                    var appUsersData = _configFormulaire._appUsers.AdminToByte();
                    encapsulatedData = new List<byte>();
                    ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_CONFIG_USERS, appUsersData, encapsulatedData);
                    reponse = await _sessionBle.SendZenvinixDataOverBle(encapsulatedData);
                    if (reponse.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question04, "OK");
                        isCommandBusy = false;
                        return;
                    }

                    _currConfig._appUsers = _configFormulaire._appUsers;

                    // A non-SLAVE central continues the wizard: answering yes opens the time-slot
                    // page, no opens the relay page.
                    if (_currConfig._generale._modeCentrale.ModeEnum != ConfCentrale_Cst.E_ModeM2000.SLAVE)
                    {
                        if ((await Application.Current.MainPage.DisplayAlert("Assistance", FicLangue.S_Question16, FicLangue.S_OUI, FicLangue.S_NON)))
                            await this._navigation.PushAsync(new WizardConfigPlageHoraireVw());
                        else
                            await this._navigation.PushAsync(new WizardConfigRelayVw());
                    }
                    else
                    {
                        // A SLAVE central ends the wizard by popping pages from the navigation
                        // stack instead of opening another step.
                        foreach (var eltPage in _navigation.NavigationStack)
                        {
                            await this._navigation.PopAsync();
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception during the exchange or navigation shows the same alert as a
                    // refused general block.
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question03, "OK");
                }

                isCommandBusy = false;
            }

        }
        #endregion
    }
}
