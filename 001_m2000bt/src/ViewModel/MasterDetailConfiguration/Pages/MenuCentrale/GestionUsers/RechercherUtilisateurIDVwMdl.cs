/*
 * View model for a screen that looks up, browses, edits and deletes user records stored on a
 * device reached over BLE. Each command builds a frame with ProtocolZenvinix, sends it through
 * _sessionBle, and treats a first reply byte equal to CMD_NACK as a refusal. Results reach the
 * form view model as a UserInfo sent on "FormCentralUserInitCMD". Several commands first send
 * "FormCentralUserDataCMD" and wait until the "FormCentralUserDataRESULT" handler has filled
 * _utilisateurFormulaire and set _isDataUserReceived. The shared SimpleVwMdl.isCommandBusy flag
 * lets only one command run at a time, and cleanUp must be called to drop the MessagingCenter
 * subscriptions made in the constructor.
 */
using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Data;
using m2000bt.ViewModel._Base;
using m2000bt.ViewModel.FormulaireView;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Linq;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    /// <summary>
    /// Uses _navigation, _sessionBle and _currConfig inherited from BaseConfCentralVwMdl; it does
    /// not declare them itself.
    /// </summary>
    public class RechercherUtilisateurIDVwMdl : BaseConfCentralVwMdl
    {
        #region Déclarations

        public EventHandler modeViewHandler;
        /// <summary>
        /// Latest snapshot of the form's user, replaced on each "FormCentralUserDataRESULT"
        /// message; edit, delete and the Précédent/Suivant index moves read from it.
        /// </summary>
        public UserInfo _utilisateurFormulaire;
        /// <summary>
        /// Set to true only by the "FormCentralUserDataRESULT" handler; commands that request form
        /// data loop until it is true, and the search, delete and browse commands set it back to
        /// false after their exchange.
        /// </summary>
        private bool _isDataUserReceived;

        #endregion

        public RechercherUtilisateurIDVwMdl(INavigation nav)
        {
            _navigation = nav;
            // _isFormulaireEnable starts false, so setting IsFormulaireEnable to true here counts
            // as a change and also broadcasts "FormCentralUserEnableStatusCMD" with true.
            EditerValidCommandFlag = false;
            IsFormulaireEnable = true;
            EditerCommand = new Command(async () => await editerUser());
            ValidCommand = new Command(async () => await ValiderEdition());
            SupprimerUserCommand = new Command(async () => await supprimerUser());
            RechercherUserIdCmd = new Command(async () => await rechercherUserID());
            LectureIdUtilisateurCommand = new Command(async () => await LectureIdUtilisateur());
            PrecedentUserCommand = new Command(async () => await rechercherUserPrecedent());
            SuivantUserCommand = new Command(async () => await rechercherUserSuivant());
            // The bindable EditerValidCommand starts out pointing to the same handler as
            // ValidCommand, so binding to either one runs ValiderEdition.
            EditerValidCommand = ValidCommand;


            #region Messenger

            // Keeps the displayed number in step with every user pushed to the form, including the
            // ones this class sends on the same message after a search or delete.
            MessagingCenter.Subscribe<object, UserInfo>(this, "FormCentralUserInitCMD", (sender, arg) =>
            {
                IdUserEmeteur = arg._numeroId.ToString();
            });

            // Reply to "FormCentralUserDataCMD"; the waiting loops in the commands end only once
            // this handler sets the flag.
            MessagingCenter.Subscribe<FormCentralUserVwMdl, UserInfo>(this, "FormCentralUserDataRESULT", (sender, arg) =>
            {
                _utilisateurFormulaire = arg;
                _isDataUserReceived = true;
            });

            // Lets the form turn the edit/validate button state on or off.
            MessagingCenter.Subscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidUpdateButtonCMD", (sender, arg) =>
            {
                EditerValidCommandFlag = arg;
            });

            // The form drives whether the edit button is enabled through this message.
            MessagingCenter.Subscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidButtonCMD", (sender, arg) =>
            {
                IsEditButtonEnable = arg;
            });

            // Stores the new number text as sent, which LectureIdUtilisateur also uses to reset it
            // to "0".
            MessagingCenter.Subscribe<object, string>(this, "FormCentralUserNumeroIdChangedCMD", (sender, arg) =>
            {
                IdUserEmeteur = arg;
                int newId = 0;
                int.TryParse(IdUserEmeteur, out newId);
            });

            // When the flag is true, IdUserEmeteur is parsed ("42" gives 42, "abc" gives 0) and an
            // automatic search runs; the handler then polls every millisecond until that task has
            // completed.
            MessagingCenter.Subscribe<object, bool>(this, "FormCentralUserNumeroIdChangedCMDFlag", async (sender, arg) =>
            {
                if (arg)
                {
                    int newId = 0;
                    int.TryParse(IdUserEmeteur, out newId);

                    Task taskTMP = rechercherUserIdAuto(newId);
                    do { await Task.Delay(1); } while (!taskTMP.IsCompleted);
                }
            });
            #endregion

            // Started without awaiting, so the constructor returns before the configuration
            // arrives; Suivant uses _currConfig._generale._numUsers from this read as its upper
            // bound.
            lecture_configAsync();
        }

        /// <summary>
        /// Sends the general-configuration request and decodes the whole reply into
        /// _currConfig._generale.
        /// </summary>
        private async Task lecture_configAsync()
        { 
            var result = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigGenerale());
            _currConfig._generale.FromByte(result);
        }

        /// <summary>
        /// Removes the six subscriptions made in the constructor; each Unsubscribe uses the same
        /// sender type, argument type and message name as its Subscribe, which it needs to match.
        /// </summary>
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<object, UserInfo>(this, "FormCentralUserInitCMD");
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, UserInfo>(this, "FormCentralUserDataRESULT");
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidButtonCMD");
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidUpdateButtonCMD");
            MessagingCenter.Unsubscribe<object, string>(this, "FormCentralUserNumeroIdChangedCMD");
            MessagingCenter.Unsubscribe<object, bool>(this, "FormCentralUserNumeroIdChangedCMDFlag");
        }

        #region CHAMPS de la vue

        //ID de l'utilisateur
        public string _isIdUserEmeteur { get; private set; }
        /// <summary>
        /// Text form of the user number shown on screen; every set raises change notification, even
        /// when the value is the same.
        /// </summary>
        public string IdUserEmeteur
        {
            get { return _isIdUserEmeteur; }
            set
            {
                _isIdUserEmeteur = value;
                RaisePropertyChanged("IdUserEmeteur");
            }
        }

        ////////////////////////////////////////////////////////////:
        // EditerValidCommandFlag repesente le flag du bouton "Editer"
        public bool _editerValidCommandFlag { get; private set; }
        /// <summary>
        /// Bound state of the "Editer" button; the Précédent and Suivant commands reset it to
        /// false.
        /// </summary>
        public bool EditerValidCommandFlag
        {
            get { return _editerValidCommandFlag; }
            set
            {
                _editerValidCommandFlag = value;
                RaisePropertyChanged("EditerValidCommandFlag");
            }
        }

        public ICommand _editerValidCommand { get; private set; }
        /// <summary>
        /// Replaceable command bound to the edit/validate button; setting it raises change
        /// notification so the view rebinds.
        /// </summary>
        public ICommand EditerValidCommand
        {
            get { return _editerValidCommand; }
            set
            {
                _editerValidCommand = value;
                RaisePropertyChanged("EditerValidCommand");
            }
        }
        #endregion

        #region Méthodes RechercherUtilisateurID

        #region Commande Edition d'un user

        public ICommand EditerCommand { get; private set; }
        /// <summary>
        /// Sends the current _utilisateurFormulaire as an EditUser frame without first asking the
        /// form for fresh data, shows the outcome, then pops the page whether the device accepted
        /// or refused; an exception shows an error and skips the pop.
        /// </summary>
        private async Task editerUser()
        {
            // Busy guard: if another command holds the shared flag, this call returns without
            // doing anything.
            if (SimpleVwMdl.isCommandBusy != true)
            {
                SimpleVwMdl.isCommandBusy = true;
                try
                {
                    List<Byte> commandTMP = ProtocolZenvinix.EditUser(_utilisateurFormulaire.toByte());
                    List<Byte> resultGenerale = await _sessionBle.SendZenvinixDataOverBle(commandTMP);

                    if (resultGenerale.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        string lres;
                        // On refusal, reply bytes 1 and 2 form a 16-bit code, high byte first:
                        // bytes 0x01 and 0x2C give 256 + 44 = 300, which is appended to the
                        // message.
                        lres = FicLangue.S_Question13 + ((resultGenerale.ElementAt(1) << 8) + resultGenerale.ElementAt(2));
                        await Application.Current.MainPage.DisplayAlert(FicLangue.nomMenuInformationString, lres, "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(FicLangue.nomMenuInformationString, FicLangue.S_Question36, "OK");
                    }
                    await _navigation.PopAsync();
                }
                catch (Exception)
                {
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question13 + FicLangue.S_Question80, "OK");
                }

                // A one-millisecond yield before the shared busy flag is released.
                await Task.Delay(1);
                SimpleVwMdl.isCommandBusy = false;
            }
        }
        #endregion

        #region Commande Valider l'édition d'un user

        public ICommand ValidCommand { get; private set; }
        /// <summary>
        /// Asks the form for its current user, waits for it, then sends it as an EditUser frame;
        /// unlike editerUser it stays on the page and titles its alerts with the literal
        /// "Information".
        /// </summary>
        private async Task ValiderEdition()
        {
            if (SimpleVwMdl.isCommandBusy != true)
            {
                SimpleVwMdl.isCommandBusy = true;
                MessagingCenter.Send<object>(this, "FormCentralUserDataCMD");
                // Busy-waits until the "FormCentralUserDataRESULT" handler has stored the form's
                // user in _utilisateurFormulaire.
                do { } while (_isDataUserReceived != true);
                try
                {
                    List<Byte> commandTMP = ProtocolZenvinix.EditUser(_utilisateurFormulaire.toByte());
                    List<Byte> resultGenerale = await _sessionBle.SendZenvinixDataOverBle(commandTMP);

                    if (resultGenerale.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        string lres;
                        lres = FicLangue.S_Question13 + ((resultGenerale.ElementAt(1) << 8) + resultGenerale.ElementAt(2));
                        await Application.Current.MainPage.DisplayAlert("Information", lres, "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Information", FicLangue.S_Question36, "OK");
                    }
                }
                catch (Exception)
                {
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question13 + FicLangue.S_Question80, "OK");
                }
                SimpleVwMdl.isCommandBusy = false;
            }
        }
        #endregion

        #region Commande Suppression d'un user

        public ICommand SupprimerUserCommand { get; private set; }
        /// <summary>
        /// Asks for confirmation, then gets the form's user and sends DeleteBlocUsers with that
        /// user's number and a count of 1.
        /// </summary>
        private async Task supprimerUser()
        {
            if (SimpleVwMdl.isCommandBusy != true)
            {
                SimpleVwMdl.isCommandBusy = true;
                // DisplayAlert with two buttons returns true for the first one (S_OUI); if the
                // answer is S_NON, only the busy flag is released and no form data is requested.
                var verifDelTask = Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_ConfirmSuppressionUtilisateur, FicLangue.S_OUI, FicLangue.S_NON);
                await verifDelTask;
                if (verifDelTask.Result)
                {

                    MessagingCenter.Send<object>(this, "FormCentralUserDataCMD");
                    do { } while (_isDataUserReceived != true);
                    try
                    {
                        List<Byte> commandTMP = ProtocolZenvinix.DeleteBlocUsers(_utilisateurFormulaire._numeroId, 1);
                        List<Byte> resultGenerale = await _sessionBle.SendZenvinixDataOverBle(commandTMP);

                        if (resultGenerale.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                        {
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question11, "OK");
                        }
                        else
                        {
                            // After a successful delete, the form is cleared with an empty
                            // UserInfo and then disabled through IsFormulaireEnable.
                            UserInfo tmpu = new UserInfo();
                            MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", tmpu);
                            IsFormulaireEnable = false;
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question06, "Suppression réussie", "OK");
                        }
                        _isDataUserReceived = false;
                    }
                    catch (Exception) { }
                }
                SimpleVwMdl.isCommandBusy = false;
            }
        }
        #endregion

        #region RechercherUserIdCmd

        public ICommand RechercherUserIdCmd { get; private set; }
        /// <summary>
        /// Searches by the number typed in IdUserEmeteur; the form data is requested first only so
        /// the handshake flag can be reset afterwards.
        /// </summary>
        private async Task rechercherUserID()
        {
            if (SimpleVwMdl.isCommandBusy != true)
            {
                SimpleVwMdl.isCommandBusy = true;
                MessagingCenter.Send<object>(this, "FormCentralUserDataCMD");
                do { } while (_isDataUserReceived != true);
                try
                {
                    int newId = 0;
                    // Text that is not a number gives 0; a negative value such as "-1" becomes
                    // 4294967295 once cast to uint for the frame.
                    int.TryParse(IdUserEmeteur, out newId);

                    List<Byte> commandTMP = ProtocolZenvinix.SearchUsersByNum((uint)newId);
                    List<Byte> resultGenerale = await _sessionBle.SendZenvinixDataOverBle(commandTMP);
                    if (resultGenerale.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        // On refusal the form is cleared with an empty UserInfo before the error
                        // is shown.
                        UserInfo tmpu = new UserInfo();
                        MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", tmpu);
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question12, "OK");
                    }
                    else
                    {
                        // The first reply byte is the status byte; the rest is decoded by
                        // UserInfo.FromBytes.
                        resultGenerale.RemoveAt(0); //Delete first data used < 0x80 >
                        UserInfo tmpu = new UserInfo();
                        tmpu.FromBytes(resultGenerale);
                        MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", tmpu);
                    }
                    _isDataUserReceived = false;
                }
                catch (Exception) { }
                SimpleVwMdl.isCommandBusy = false;
            }
        }

        /// <summary>
        /// Same search as rechercherUserID but with a number already parsed, and without the
        /// form-data handshake; the form always receives userTmp, which is still empty when the
        /// device refuses.
        /// </summary>
        private async Task rechercherUserIdAuto(int numeroIDRX)
        {
            if (SimpleVwMdl.isCommandBusy != true)
            {
                SimpleVwMdl.isCommandBusy = true;
                try
                {
                    UserInfo userTmp = new UserInfo();
                    List<Byte> commandTMP = ProtocolZenvinix.SearchUsersByNum((uint)numeroIDRX);
                    List<Byte> resultGenerale = await _sessionBle.SendZenvinixDataOverBle(commandTMP);
                    if (resultGenerale.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question12, "OK");
                    }
                    else
                    {
                        resultGenerale.RemoveAt(0); //Delete first data used < 0x80 >
                        userTmp.FromBytes(resultGenerale);
                    }
                    MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", userTmp);
                }
                catch (Exception) { }
                SimpleVwMdl.isCommandBusy = false;
            }
        }
        #endregion

        #region LectureIdUtilisateurCommand

        public ICommand LectureIdUtilisateurCommand { get; private set; }
        /// <summary>
        /// Shows the EcranTempsVw page, asks the device for a user id, and, if one is returned,
        /// sets IdUserEmeteur and loads that user into the form.
        /// </summary>
        private async Task LectureIdUtilisateur()
        {
            if (SimpleVwMdl.isCommandBusy != true)
            {
                SimpleVwMdl.isCommandBusy = true;
                await _navigation.PushAsync(new EcranTempsVw());

                try
                {
                    List<Byte> commandTMP = ProtocolZenvinix.getUserId();
                    List<Byte> resultGenerale = await _sessionBle.SendZenvinixDataOverBle(commandTMP);

                    if (resultGenerale.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        var NumeroUser = "0";
                        //Purge data
                        resultGenerale = await _sessionBle.ReadZenvinixDataOverBle();
                        resultGenerale.Clear();
                        // Resets the number to "0"; this class's own
                        // "FormCentralUserNumeroIdChangedCMD" handler picks it up and sets
                        // IdUserEmeteur.
                        MessagingCenter.Send<object, string>(this, "FormCentralUserNumeroIdChangedCMD", NumeroUser);
                        // "FormCentralWaitScreen" is sent on the refusal path, the success path
                        // and the exception path, so the wait screen is notified whatever the
                        // outcome.
                        MessagingCenter.Send<object>(this, "FormCentralWaitScreen");
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question59, "OK");
                    }
                    else
                    {
                        MessagingCenter.Send<object>(this, "FormCentralWaitScreen");
                        resultGenerale.RemoveAt(0); //Delete first data used < 0x80 >
                        // After the status byte is removed, the remaining bytes are turned into
                        // the numeric user id by addCMD_BytesToUint32ID.
                        uint newNumeroUser = ProtocolZenvinix.addCMD_BytesToUint32ID(resultGenerale);
                        var NumeroUser = Convert.ToString(newNumeroUser);
                        IdUserEmeteur = NumeroUser;
                        UserInfo userTmp = new UserInfo();
                        // A second exchange: the returned number is looked up by number, as in
                        // rechercherUserIdAuto.
                        commandTMP = ProtocolZenvinix.SearchUsersByNum(newNumeroUser);
                        resultGenerale = await _sessionBle.SendZenvinixDataOverBle(commandTMP);
                        if (resultGenerale.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                        {
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question12, "OK");
                        }
                        else
                        {
                            resultGenerale.RemoveAt(0); //Delete first data used < 0x80 >
                            userTmp.FromBytes(resultGenerale);
                        }
                        MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", userTmp);
                    }
                }
                catch (Exception)
                {
                    MessagingCenter.Send<object>(this, "FormCentralWaitScreen");
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question59, "OK");
                }
                SimpleVwMdl.isCommandBusy = false;
            }
        }
        #endregion

        #region Commande Précédent
        public ICommand PrecedentUserCommand { get; private set; }
        /// <summary>
        /// Steps to the previous memory index; the edit flag is cleared first, even when the call
        /// is then skipped because another command is busy.
        /// </summary>
        private async Task rechercherUserPrecedent()
        {
            EditerValidCommandFlag = false;
            if (SimpleVwMdl.isCommandBusy != true)
            {
                SimpleVwMdl.isCommandBusy = true;
                MessagingCenter.Send<object>(this, "FormCentralUserDataCMD");
                do { } while (_isDataUserReceived != true);
                try
                {
                    // The index never goes below 0; at index 0 the same record is requested again.
                    if (_utilisateurFormulaire._IndexMemoire > 0)
                    {
                        _utilisateurFormulaire._IndexMemoire--;
                    }
                    List<Byte> commandTMP = ProtocolZenvinix.SearchUsersByIdx(_utilisateurFormulaire._IndexMemoire);
                    List<Byte> resultGenerale = await _sessionBle.SendZenvinixDataOverBle(commandTMP);
                    if (resultGenerale.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        UserInfo tmpu = new UserInfo();
                        // On refusal the form is reset to a blank user that keeps only the current
                        // number.
                        tmpu._numeroId = _utilisateurFormulaire._numeroId;
                        MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", tmpu);
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question12, "OK");
                    }
                    else
                    {
                        resultGenerale.RemoveAt(0); //Delete first data used < 0x80 >
                        UserInfo tmpu = new UserInfo();
                        tmpu.FromBytes(resultGenerale);
                        // The decoded user takes the index it was read from, so the next Précédent
                        // or Suivant continues from there.
                        tmpu._IndexMemoire = _utilisateurFormulaire._IndexMemoire;
                        //pour la fonction Annuler
                        SimpleVwMdl.userTmpSave = tmpu;

                        MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", tmpu);
                    }
                    _isDataUserReceived = false;
                }
                catch (Exception) { }
                SimpleVwMdl.isCommandBusy = false;
            }
        }

        #endregion

        #region Commande Suivant

        public ICommand SuivantUserCommand { get; private set; }
        /// <summary>
        /// Steps to the next memory index, bounded by the user count read in lecture_configAsync;
        /// the edit flag is cleared afterwards, even when the command was skipped.
        /// </summary>
        private async Task rechercherUserSuivant()
        {
            if (SimpleVwMdl.isCommandBusy != true)
            {
                SimpleVwMdl.isCommandBusy = true;
                MessagingCenter.Send<object>(this, "FormCentralUserDataCMD");
                do { } while (_isDataUserReceived != true);
                try
                {
                    // Increments only while the index is below numUsers - 1: with 5 users, index 4
                    // stays 4 and that record is requested again; with 0 users the index never
                    // moves.
                    if ((_currConfig._generale._numUsers > 0) && (_utilisateurFormulaire._IndexMemoire < (_currConfig._generale._numUsers - 1)))
                    {
                        _utilisateurFormulaire._IndexMemoire++;
                    }
                    List<Byte> commandTMP = ProtocolZenvinix.SearchUsersByIdx(_utilisateurFormulaire._IndexMemoire);
                    List<Byte> resultGenerale = await _sessionBle.SendZenvinixDataOverBle(commandTMP);
                    if (resultGenerale.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        UserInfo tmpu = new UserInfo();
                        tmpu._numeroId = _utilisateurFormulaire._numeroId;
                        MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", tmpu);
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question12, "OK");
                    }
                    else
                    {
                        resultGenerale.RemoveAt(0); //Delete first data used < 0x80 >
                        UserInfo tmpu = new UserInfo();
                        tmpu.FromBytes(resultGenerale);
                        tmpu._IndexMemoire = _utilisateurFormulaire._IndexMemoire;
                        //pour la fonction Annuler
                        SimpleVwMdl.userTmpSave = tmpu;

                        MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", tmpu);
                    }
                    _isDataUserReceived = false;
                }
                catch (Exception) { }
                SimpleVwMdl.isCommandBusy = false;
            }

            EditerValidCommandFlag = false;
        }
        #endregion


        private bool _isEditButtonEnable { get; set; }
        /// <summary>
        /// Enabled state of the edit button, set from the form through
        /// "FormCentralUserValidButtonCMD".
        /// </summary>
        public bool IsEditButtonEnable
        {
            get
            {
                return _isEditButtonEnable;
            }
            set
            {
                _isEditButtonEnable = value;
                RaisePropertyChanged("IsEditButtonEnable");
            }
        }

        private bool _isFormulaireEnable { get; set; }
        /// <summary>
        /// Notifies and broadcasts "FormCentralUserEnableStatusCMD" only when the value actually
        /// changes, so setting the same value twice sends one message.
        /// </summary>
        public bool IsFormulaireEnable
        {
            get
            {
                return _isFormulaireEnable;
            }
            set
            {
                if(_isFormulaireEnable != value)
                {
                    _isFormulaireEnable = value;
                    RaisePropertyChanged("IsFormulaireEnable"); 
                    MessagingCenter.Send<object, bool>(this, "FormCentralUserEnableStatusCMD", IsFormulaireEnable);
                }
            }
        }
        #endregion
    }
}
