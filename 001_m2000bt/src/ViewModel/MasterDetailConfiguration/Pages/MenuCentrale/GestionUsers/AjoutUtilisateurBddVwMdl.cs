/*
 * Drives the page that adds users to the central over Bluetooth LE. It asks the user form's view
 * model for its data through MessagingCenter, then sends commands built by ProtocolZenvinix and
 * shows the reply in an alert. The form answers with a UserInfo message, which fills
 * _utilisateurFormulaire and sets _isDataUserReceived, and separately reports whether the add
 * button may be enabled. A count above 1 sends one bulk add, while a count of 1 first searches the
 * ID, deletes an existing user after confirmation, and then adds. A shared isCommandBusy flag
 * keeps the three commands from overlapping, and cleanUp drops the two subscriptions when the page
 * goes away.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.BLE.Abstractions.Exceptions;
using m2000bt.Model.Communication;
using m2000bt.Model;
using m2000bt.Model.Data;
using m2000bt.ViewModel._Base;
using m2000bt.ViewModel.FormulaireView;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    public class AjoutUtilisateurBddVwMdl : BaseConfCentralVwMdl
    {

        /// <summary>
        /// Latest user data from the form, replaced whole by each FormCentralUserDataRESULT
        /// message.
        /// </summary>
        public UserInfo _utilisateurFormulaire = new UserInfo();
        /// <summary>
        /// Set by the data subscription; ajoutUserBdd waits on it after requesting the form data.
        /// </summary>
        private bool _isDataUserReceived = false;
        private bool _isAddButtonEnable { get; set; } = false;
        public bool IsAddButtonEnable
        {
            get => _isAddButtonEnable;
            set
            {
                _isAddButtonEnable = value;
                RaisePropertyChanged("IsAddButtonEnable");      // Update bindings, no broadcast
            }
        }
        private UInt16 _nombreUserToInsert { get; set; }
        /// <summary>
        /// Keeps the count in the range 1 to 2000. For example, 0 becomes 1, 2500 becomes 2000 and
        /// 300 stays 300.
        /// </summary>
        public UInt16 NombreUserToInsert
        {
            get => _nombreUserToInsert;
            set
            {
                // UInt16 cannot be negative, so this only catches 0.
                if (value <= 0)
                {
                    value = 1;
                }
                if (value != _nombreUserToInsert)
                {
                    if (value < 1)
                    {
                        _nombreUserToInsert = 1;
                    }
                    if (value > 2000)
                    {
                        _nombreUserToInsert = 2000;
                    }
                    else
                    {
                        _nombreUserToInsert = value;
                    }
                }
                // Raised even when the stored value did not change, so a bound entry redisplays
                // the clamped value. For example, typing 5000 shows 2000.
                RaisePropertyChanged("NombreUserToInsert");    
            }
        }



        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        public AjoutUtilisateurBddVwMdl(INavigation nav)
        {
            _navigation = nav;
            // Goes through the setter so the count starts at 1 and the binding is notified.
            NombreUserToInsert = 1;
            AjoutCommand = new Command(async () => await ajoutUserBdd());       // Commande pour ajouter un utilisateur dans la Base de Données
            CancelCommand = new Command(async () => await CancelAjoutBdd());    // Commande pour retourner à la page d'administration de PC Centrale
            LectureIdUtilisateurCommand = new Command(async () => await LectureIdUtilisateur());        // Commande pour aller chercher un ID à la centrale


            // Récupérer les infos d'un utilisateur
            MessagingCenter.Subscribe<FormCentralUserVwMdl, UserInfo>(this, "FormCentralUserDataRESULT", (sender, arg) =>
            {
                // The form replies here after FormCentralUserDataCMD; setting the flag releases
                // the wait in ajoutUserBdd.
                _utilisateurFormulaire = arg;
                _isDataUserReceived = true;

            });
            MessagingCenter.Subscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidButtonCMD", (sender, arg) =>
            {
                // The form reports whether its fields are valid, which enables or disables the add
                // button.
                IsAddButtonEnable = arg;

            });
            // Asks the form to enable its input fields once both subscriptions are in place.
            MessagingCenter.Send<object, bool>(this, "FormCentralUserEnableStatusCMD", true);

        }

        /// <summary>
        /// Should be called when the page closes, otherwise this instance can keep receiving form
        /// messages.
        /// </summary>
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, UserInfo>(this, "FormCentralUserDataRESULT");
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidButtonCMD");
        }

        /// <summary>
        /// Variable Commande associée à l'ajout d'un utilisateur
        /// </summary>
        public ICommand AjoutCommand { private set; get; }
        /// <summary>
        /// Méthode associée à l'ajout d'un utilisateur
        /// </summary>
        /// <returns></returns>
        private async Task ajoutUserBdd()
        {
            // Decides whether the single-user path goes on to send the add command after the ID
            // check.
            bool sauvegarder = false;
            if (isCommandBusy) return;     // Empecher l'utilisateur de pouvoir cliquer sur le bouton plusieurs fois
            isCommandBusy = true;
            // Requests the form's data; the answer arrives through the FormCentralUserDataRESULT
            // subscription.
            MessagingCenter.Send<object>(this, "FormCentralUserDataCMD");
            // Spins until the subscription handler sets the flag.
            do { } while (_isDataUserReceived == false);
            // An ID of 0 is rejected with an alert before anything is sent to the central.
            if (_utilisateurFormulaire._numeroId == 0)
            {
                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question28, "OK");
                isCommandBusy = false;
                return;
            }
            try
            {
                List<Byte> response;
                if (NombreUserToInsert > 1)
                {
                    List<Byte> dataByte = new List<Byte>();
                    dataByte.AddRange(_utilisateurFormulaire.toByte());
                    // AddNewsUsers combines the serialized user and the count into one command, so
                    // a bulk insert takes a single BLE exchange.
                    List<Byte> cmd = ProtocolZenvinix.AddNewsUsers(dataByte,NombreUserToInsert);
                    response = await _sessionBle.SendZenvinixDataOverBle(cmd);
                    // A refusal starts with CMD_NACK, and reply bytes 1 and 2 then hold a
                    // big-endian error code.
                    if (response.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        // For example, bytes 0x27 and 0x12 give (0x27 << 8) + 0x12 = 10002.
                        UInt32 nError = ((UInt32)response.ElementAt(1) << 8) + (UInt32)response.ElementAt(2);
                        string strError = FicLangue.S_Question13;
                        // Each listed code appends its own text to the base error message, and any
                        // other code appends S_Question80.
                        switch(nError)
                        {
                            case 10002:
                                strError = strError + FicLangue.S_Question81;
                                break;
                            case 10004:
                                strError = strError + FicLangue.S_Question82;
                                break;
                            case 10006:
                                strError = strError + FicLangue.S_Question83;
                                break;
                            default:
                                strError = strError + FicLangue.S_Question80;
                                break;
                        }
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur,strError, "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Information", FicLangue.S_Question34, "OK");
                    }
                }
                else
                {
                    List<Byte> dataToSend = new List<Byte>();
                    // A NACK to the search means the ID is free, so the user can be saved
                    // directly.
                    response = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.SearchUsersByNum(_utilisateurFormulaire._numeroId));
                    if (response.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        sauvegarder = true;
                    }
                    else
                    {
                        // The ID already exists, so the user must confirm replacing it before the
                        // old entry is deleted.
                        var alertEffacement = Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question35 + ", " + FicLangue.S_Modifier + "?", FicLangue.S_OUI, FicLangue.S_NON);
                        await alertEffacement;
                        if (alertEffacement.Result == true)
                        {
                            sauvegarder = true;
                            // Deletes a block of one user starting at this ID. If the delete is
                            // refused, saving is cancelled and no add is sent.
                            response = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.DeleteBlocUsers(_utilisateurFormulaire._numeroId, 1));
                            if (response.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question11, "OK");
                                sauvegarder = false;
                            }
                        }
                    }
                    if (sauvegarder)
                    {
                        dataToSend.AddRange(_utilisateurFormulaire.toByte());
                        List<Byte> cmd = ProtocolZenvinix.AddNewsUsers(dataToSend, NombreUserToInsert);
                        response = await _sessionBle.SendZenvinixDataOverBle(cmd);
                        if (response.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                        {
                            // Unlike the bulk path, the numeric code itself is appended. For
                            // example, bytes 0x27 and 0x12 show 10002.
                            string strError = FicLangue.S_Question13 + ((response.ElementAt(1) << 8) + response.ElementAt(2));
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, strError, "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Information", FicLangue.S_Question34, "OK");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers BLE exceptions and replies too short for ElementAt, which throws
                // ArgumentOutOfRangeException.
                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question13 + FicLangue.S_Question80, "OK");
            }
            // Reached after success and after handled failures, so the commands become usable
            // again; the ID-0 return clears the flag itself.
            isCommandBusy = false;
        }

        /// <summary>
        /// Variable Commande associée à l'annulation de l'ajout d'un utilisateur
        /// </summary>
        public ICommand CancelCommand { private set; get; }
        /// <summary>
        /// Méthode associée à l'annulation de l'ajout d'un utilisateur
        /// </summary>
        private async Task CancelAjoutBdd()
        {
            // Shares the busy flag, so cancel is ignored while an add or an ID read is running.
            if (isCommandBusy) return;
            isCommandBusy = true;
            try
            {
                // Navigation errors are swallowed so the busy flag is still reset.
                await _navigation.PopAsync();
            }
            catch (Exception ex) { }
            isCommandBusy = false;
        }

        /// <summary>
        /// Commande Associé à la Lecture d'Id
        /// </summary>
        public ICommand LectureIdUtilisateurCommand { private set; get; }
        /// <summary>
        /// Méthode de récupération de l'Id Suivant utilisé associé à la centrale
        /// </summary>
        private async Task LectureIdUtilisateur()
        {
            if (isCommandBusy) return;
            isCommandBusy = true;
            // Shows the wait screen before the exchange; each outcome below closes it by sending
            // FormCentralWaitScreen.
            await _navigation.PushAsync(new EcranTempsVw());
            try
            {
                List<Byte> response = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getUserId());
                // On refusal, the pending reply is read and discarded, the form's ID is reset to
                // "0", the wait screen is closed and an error is shown.
                if (response.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                {
                    String NumeroUser = "0";
                    response = await _sessionBle.ReadZenvinixDataOverBle();
                    response.Clear();
                    MessagingCenter.Send<object, string>(this, "FormCentralUserNumeroIdChangedCMD", NumeroUser);
                    MessagingCenter.Send<object>(this, "FormCentralWaitScreen");
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question59, "OK");
                }
                else
                {

                    MessagingCenter.Send<object>(this, "FormCentralWaitScreen");
                    // Drops the leading status byte so only the ID bytes are converted, and the
                    // resulting number is pushed to the form as text.
                    response.RemoveAt(0);
                    String NumeroUser = Convert.ToString(ProtocolZenvinix.addCMD_BytesToUint32ID(response));
                    MessagingCenter.Send<object, string>(this, "FormCentralUserNumeroIdChangedCMD", NumeroUser);
                }
            }
            catch (Exception ex)
            {
                // Closes the wait screen on failure too, so it does not stay open after an
                // exception.
                MessagingCenter.Send<object>(this, "FormCentralWaitScreen");
                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question59, "OK");
            }
            isCommandBusy = false;
        }

    }
}
