/*
 * Creates or modifies one group in the central unit's configuration. The embedded group form
 * reports its validity and, on request, its ConfGroup; this view model sends that group to the
 * device with SET_GROUPE. After the device accepts it, the group is stored in _currConfig at the
 * group's memory index. The mode string given to the constructor only selects the success message.
 * Commands share the SimpleVwMdl.isCommandBusy guard, and cleanUp removes the three subscriptions
 * made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using m2000bt.ViewModel._Base;
using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.ViewModel.FormulaireView;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes
{
    public class ManageGroupVwMdl : BaseConfCentralVwMdl
    {
        /// <summary>
        /// Compared in ValiderConfigGroup only to pick the confirmation text.
        /// </summary>
        private string _mode;

        public ICommand CancelCommand { private set; get; }
        public ICommand ValidCommand { private set; get; }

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

        private bool _isRelayShow;
        public bool IsRelayShow
        {
            get { return _isRelayShow; }
            set
            {
                // Raises a notification on every assignment, even when the value does not change,
                // unlike the other properties here.
                _isRelayShow = value;
                RaisePropertyChanged("IsRelayShow");
            }
        }

        private bool _isViewShow;
        public bool IsViewShow
        {
            get { return _isViewShow; }
            set
            {
                if (_isViewShow != value)
                {
                    _isViewShow = value;
                    RaisePropertyChanged("IsViewShow");
                }
            }
        }

        private bool _isFormulaireEnable;
        public bool IsFormulaireEnable
        {
            get { return _isFormulaireEnable; }
            set
            {
                if (_isFormulaireEnable != value)
                {
                    _isFormulaireEnable = value;
                    RaisePropertyChanged("IsFormulaireEnable");
                    // Each change tells the group form whether its fields may be edited.
                    MessagingCenter.Send<object, bool>(this, "FormConfigGroupesFormEnableStatusCMD", IsFormulaireEnable);
                }
            }
        }

        /// <summary>
        /// Set once the form has answered FormConfigGroupesDataCMD; ValiderConfigGroup waits on it
        /// before reading _group.
        /// </summary>
        private bool _isFormConfigGroupesReceived;
        private ConfGroup _group = new ConfGroup();
        public ManageGroupVwMdl(INavigation nav, string mode)
        {
            _mode = mode;
            _navigation = nav;

            IsFormulaireEnable = false;
            IsValidButtonEnabled = false;
            IsRelayShow = false;

            CancelCommand = new Command(async () => { await Cancel(); });

            ValidCommand = new Command(async () => { await ValiderConfigGroup(); });

            //reception de la page formulaire
            MessagingCenter.Subscribe<FormConfigGroupesVwMdl, ConfGroup>(this, "FormConfigGroupesDataRESULT", (sender, arg) =>
            {
                // The whole ConfGroup from the form replaces the default instance created with the
                // field.
                _group = arg;
                _isFormConfigGroupesReceived = true;
            });

            //reception etat du bouton valider de la form
            MessagingCenter.Subscribe<FormConfigGroupesVwMdl>(this, "FormConfigGroupesValidButtonCMD", (sender) =>
            {
                // The Valid button mirrors the form's own valid state.
                IsValidButtonEnabled = sender.IsValidButtonEnabled;
            });

            //reception event fermeture page relais
            MessagingCenter.Subscribe<ManageRelayVwMdl, Boolean>(this, "ManageRelayEcranFerme", (sender, arg) =>
            {
                // Closing the relay page enables validation whatever the form last reported.
                IsValidButtonEnabled = true;
            });
        }

        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<FormConfigGroupesVwMdl>(this, "FormConfigGroupesValidButtonCMD");
            MessagingCenter.Unsubscribe<FormConfigGroupesVwMdl, ConfGroup>(this, "FormConfigGroupesDataRESULT");
            MessagingCenter.Unsubscribe<ManageRelayVwMdl, Boolean>(this, "ManageRelayEcranFerme");
        }

        //methode popAsync
        #region popAsync
        private async Task Cancel()
        {
            // Ignored while another command guarded by the shared busy flag is running.
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;
                try
                {
                    // Exceptions from PopAsync are swallowed, and the busy flag is cleared in
                    // every case.
                    await _navigation.PopAsync();
                }
                catch (System.Exception ex)
                {

                }
                SimpleVwMdl.isCommandBusy = false;
            }
        }
        #endregion

        //methode de validation du groupe
        #region ValiderConfigGroup
        private async Task ValiderConfigGroup()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;

                // Requests the form data, then loops until the RESULT handler has set the received
                // flag.
                MessagingCenter.Send<object>(this, "FormConfigGroupesDataCMD");

                do
                {
                } while (_isFormConfigGroupesReceived == false);

                try
                {
                    var bufferTosend = new List<byte>();
                    // Payload layout: the first byte is the group's memory number cast to byte,
                    // followed by the group's own serialized bytes.
                    bufferTosend.Add((byte)_group._numGroupMemoire);

                    // Both relay channels are taken from the shared SimpleVwMdl values just before
                    // serialization, overwriting what the form returned.
                    _group._canalRelais[0] = SimpleVwMdl.canalRelais1;
                    _group._canalRelais[1] = SimpleVwMdl.canalRelais2;


                    bufferTosend.AddRange(_group.ToByte());

                    var sendTrame = new List<byte>(); // creation du buffer pour l'envoi de donnees
                    Model.Communication.ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_GROUPE, bufferTosend, sendTrame);      // fonction permettant d'encapsuler les donnees a envoyer
                    var ret = await _sessionBle.SendZenvinixDataOverBle(sendTrame);

                    //la centrale renvois une erreur
                    if (ret.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        // The error code is built from the two bytes after the NACK, high byte
                        // first; bytes 0x01 and 0x02 give 258.
                        int numError = (ret.ElementAt(1) << 8) + ret.ElementAt(2);
                        string strMessage = FicLangue.S_Question13;
                        // Code 10009 appends S_Question79 to S_Question13; any other code appends
                        // S_Question80.
                        if (numError == 10009)
                        {
                            strMessage += FicLangue.S_Question79;
                        }
                        else
                        {
                            strMessage += FicLangue.S_Question80;
                        }
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, strMessage, "OK");
                        SimpleVwMdl.isCommandBusy = false;
                        return;

                    }
                    // The local configuration is updated only after acceptance, at the same index
                    // that was sent as the first payload byte.
                    _currConfig._groups._confGroups.ReplaceAt(_group._numGroupMemoire, _group);
                    //fermeture du manger croup
                    MessagingCenter.Send(this, "ManageGroupShutDownCommand");
                    //PopUp
                    string s;
                    // Only the exact string "Creation" gives the created message; any other mode
                    // gives the modified one.
                    if (_mode == "Creation")
                    {
                        s = FicLangue.S_GroupeCree;
                    }
                    else
                    {
                        s = FicLangue.S_GroupeModifie;
                    }

                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, s, "OK");

                    // The page is popped only after the user dismisses the confirmation.
                    await _navigation.PopAsync();
                }
                catch (System.Exception ex)
                {
                    // Any exception, including one from the pop above, shows the generic group
                    // error.
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question13 + FicLangue.S_Question80, "OK");
                }
                // Reached after success or a caught exception; the NACK path clears the flag
                // itself before returning.
                SimpleVwMdl.isCommandBusy = false;
            }
        }
        #endregion
    }
}
