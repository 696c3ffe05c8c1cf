/*
 * Searches user records on the device over BLE with a name, pages forward and back through the
 * matches, and deletes or edits the shown user. It talks to the user form view model only through
 * MessagingCenter messages. Each command first claims the shared SimpleVwMdl.isCommandBusy flag.
 * It then asks the form for its current data with FormCentralUserDataCMD and spins until the
 * FormCentralUserDataRESULT handler sets _isDataUserReceived. Next it sends a ProtocolZenvinix
 * request through _sessionBle and pushes the decoded record back to the form with
 * FormCentralUserInitCMD. Search replies carry a two-byte big-endian record index, which is
 * stacked in the static IndexMemoireList so the previous command can step back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Data;
using m2000bt.ViewModel.FormulaireView;
using m2000bt.ViewModel._Base;
using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{

    public class RechercherUtilisateurNameVwMdl : BaseConfCentralVwMdl
    {
        /// <summary>
        /// Index the next name search starts from. It is 0 for a new search, then one past the last
        /// index returned, so the next command resumes after the shown record. Every assignment to
        /// NomUserTrouve also resets it to 0.
        /// </summary>
        uint IndexMemoire;
        /// <summary>
        /// Static, so shared by every instance. IndexMemoireList is a stack of the record indexes
        /// shown since the last search, and IndexMemoireListPointer counts its entries.
        /// rechercherUser resets the pointer to 0, each hit writes at the pointer and then
        /// increments it, and rechercherUserNomPrecedent decrements it and reads the entry below.
        /// </summary>
        static uint IndexMemoireListPointer;
        static uint[] IndexMemoireList = new uint[2000];

        /// <summary>
        /// Set once the S_Question51 warning has been shown for the current search, so
        /// rechercherUserNomSuivant does not repeat it. It is cleared at the start of each
        /// rechercherUser.
        /// </summary>
        bool alertNomNonTrouveFlag = false;

        /// <summary>
        /// Set by the FormCentralUserDataRESULT handler when the form answers. The commands spin on
        /// it after sending FormCentralUserDataCMD. rechercherUser, rechercherUserNomSuivant and a
        /// confirmed delete clear it after use, so their next request waits for a fresh answer.
        /// </summary>
        private bool _isDataUserReceived;

        public EventHandler modeViewHandler;

        /// <summary>
        /// This and the following button properties raise PropertyChanged on every assignment, even
        /// when the value does not change.
        /// </summary>
        private bool _isEditButtonEnable { get; set; }
        public bool IsEditButtonEnable { get { return _isEditButtonEnable; }
            set
            {
                _isEditButtonEnable = value;

                RaisePropertyChanged(nameof(IsEditButtonEnable));
            }
        }
        private bool _isPreButtonVisible { get; set; }
        public bool IsPreButtonVisible
        {
            get { return _isPreButtonVisible; }
            set
            {
                _isPreButtonVisible = value;

                RaisePropertyChanged(nameof(IsPreButtonVisible));
            }
        }

        private bool _isSuiButtonVisible { get; set; }
        public bool IsSuiButtonVisible
        {
            get { return _isSuiButtonVisible; }
            set
            {
                _isSuiButtonVisible = value;

                RaisePropertyChanged(nameof(IsSuiButtonVisible));
            }
        }

        private bool _isSuiButtonEnable { get; set; }
        public bool IsSuiButtonEnable
        {
            get { return _isSuiButtonEnable; }
            set
            {
                _isSuiButtonEnable = value;

                RaisePropertyChanged(nameof(IsSuiButtonEnable));
            }
        }

        private bool _isPreButtonEnable { get; set; }
        public bool IsPreButtonEnable
        {
            get { return _isPreButtonEnable; }
            set
            {
                _isPreButtonEnable = value;

                RaisePropertyChanged(nameof(IsPreButtonEnable));
            }
        }


        private bool _isDeleteButtonEnable { get; set; }
        public bool IsDeleteButtonEnable
        {
            get { return _isDeleteButtonEnable; }
            set
            {
                _isDeleteButtonEnable = value;

                RaisePropertyChanged(nameof(IsDeleteButtonEnable));
            }
        }


        private bool _isValidButtonEnable { get; set; }
        public bool IsValidButtonEnable
        {
            get { return _isValidButtonEnable; }
            set
            {
                _isValidButtonEnable = value;

                RaisePropertyChanged(nameof(IsValidButtonEnable));
            }
        }

        private bool _isValidResearchEnable { get; set; }
        public bool IsValidResearchEnable
        {
            get { return _isValidResearchEnable; }
            set
            {
                _isValidResearchEnable = value;

                RaisePropertyChanged(nameof(IsValidResearchEnable));
            }
        }

        private bool _isFormulaireEnable { get; set; }
        /// <summary>
        /// Only a real change raises PropertyChanged and broadcasts FormCentralUserEnableStatusCMD,
        /// which lets the form's fields follow the new state. Because the field starts false, the
        /// constructor's assignment of false sends nothing.
        /// </summary>
        public bool IsFormulaireEnable
        {
            get { return _isFormulaireEnable; }
            set
            {
                if (_isFormulaireEnable != value)
                {
                    _isFormulaireEnable = value;

                    RaisePropertyChanged(nameof(IsFormulaireEnable));

                    MessagingCenter.Send((object)this, "FormCentralUserEnableStatusCMD", IsFormulaireEnable);
                }
            }
        }
        private string _isNomUserTrouveOK;
        /// <summary>
        /// Search text used by the name searches. An empty string is stored as is. Any other text
        /// is cut to MAX_LEN_NOM characters and passed through FicLangue.formatM2000nom, so an
        /// entry one character too long loses its last character before formatting.
        /// </summary>
        public string NomUserTrouve
        {
            get { return _isNomUserTrouveOK; }
            set
            {
                

                {
                    // Any new search text restarts the forward search from record index 0.
                    IndexMemoire = 0;

                    if (value == "")
                    {
                        _isNomUserTrouveOK = value;
                        RaisePropertyChanged(nameof(NomUserTrouve));
                    }
                    else
                        if (value.Length <= Model.Constantes.CentralUser_Cst.MAX_LEN_NOM)
                    {
                        _isNomUserTrouveOK = FicLangue.formatM2000nom(value);
                        RaisePropertyChanged(nameof(NomUserTrouve));
                    }
                    else
                       if (value.Length > Model.Constantes.CentralUser_Cst.MAX_LEN_NOM)
                    {
                        value = value.Substring(0, Model.Constantes.CentralUser_Cst.MAX_LEN_NOM);
                        _isNomUserTrouveOK = FicLangue.formatM2000nom(value);
                        RaisePropertyChanged(nameof(NomUserTrouve));
                    }
                }
            }
        }
        public ICommand _editerValidCommand { get; private set; }
        public ICommand EditerValidCommand
        {
            get => _editerValidCommand;
            set
            {
                _editerValidCommand = value;
                RaisePropertyChanged(nameof(EditerValidCommand));
            }
        }

        #region CONSTRUCTOR / DESTRUCTOR

        /// <summary>
        /// Every button flag starts false. The initial search text goes through the NomUserTrouve
        /// setter, so it is formatted and IndexMemoire is reset. The three subscriptions added here
        /// are removed by cleanUp.
        /// </summary>
        public RechercherUtilisateurNameVwMdl(INavigation nav)
        {
            _navigation = nav;

            if (IndexMemoire == 0)
                IndexMemoire = 0;
            
            IsPreButtonVisible = false;
            IsPreButtonEnable = false;

            IsSuiButtonVisible = false;
            IsSuiButtonEnable = false;

            IsValidButtonEnable = false;
            IsDeleteButtonEnable = false;

            NomUserTrouve = FicLangue.S_NonRecherche;

            IsFormulaireEnable = false;
            // Command does not await these async lambdas, so the isCommandBusy check inside each
            // method is what keeps a second tap from starting an overlapping exchange.
            ValidCommand = new Command(async () => await ValiderEdition());
            SupprimerUserCommand = new Command(async () => await supprimerUser());
            RechercherUserCommand = new Command(async () => await rechercherUser());
            CancelCommand = new Command(async () => await cancelEdit());
            PrecedentNomUserCommand = new Command(async () => await rechercherUserNomPrecedent());
            SuivantNomUserCommand = new Command(async () => await rechercherUserNomSuivant());

            // Stores the form's user and raises the flag that the commands spin on.
            MessagingCenter.Subscribe<FormCentralUserVwMdl, UserInfo>(this, "FormCentralUserDataRESULT", (sender, arg) =>
            {
                _utilisateurFormulaire = arg;
                _isDataUserReceived = true;
            });

            // The form drives the edit button and the valid button through these two messages.
            MessagingCenter.Subscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidButtonCMD", (sender, arg) =>
            {
                IsEditButtonEnable = arg;
            });

            MessagingCenter.Subscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidUpdateButtonCMD", (sender, arg) =>
            {
                IsValidButtonEnable = arg;
            });
        }

        /// <summary>
        /// Removes the three subscriptions added in the constructor, so form messages no longer
        /// update this instance's fields.
        /// </summary>
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidUpdateButtonCMD");
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidButtonCMD");
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, UserInfo>(this, "FormCentralUserDataRESULT");
        }


        #endregion



        public UserInfo _utilisateurFormulaire;




        #region EDIT / VALID USER COMMAND
        public ICommand ValidCommand { get; private set; }
        /// <summary>
        /// Sends the form's user to the device as an edit. The Sui, Pre, Valid and Delete buttons
        /// are disabled before the exchange and are not re-enabled by this method.
        /// </summary>
        private async Task ValiderEdition()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                // The flag is claimed before any await, so a second tap during the exchange
                // returns at the check above.
                SimpleVwMdl.isCommandBusy = true;                 

                IsSuiButtonEnable = false;
                IsPreButtonEnable = false;
                IsValidButtonEnable = false;
                IsDeleteButtonEnable = false;

                {
                    MessagingCenter.Send((object)this, "FormCentralUserDataCMD"); // ask for data from form

                    // Ends only once the form's FormCentralUserDataRESULT reply has set
                    // _isDataUserReceived.
                    do
                    {
                        // wait for data to be received
                    } while (!_isDataUserReceived);
                }

                try
                {
                    var bytequestion = ProtocolZenvinix.EditUser(_utilisateurFormulaire.toByte());
                    var bytereponse = await _sessionBle.SendZenvinixDataOverBle(bytequestion);

                    // A NACK reply carries a 16-bit code in bytes 1 and 2, big-endian, which is
                    // appended to the S_Question13 text. For example, bytes 0x01 and 0x04 give (1
                    // << 8) + 4 = 260.
                    if (bytereponse.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        var question = FicLangue.S_Question13 + ((bytereponse.ElementAt(1) << 8) + bytereponse.ElementAt(2)).ToString();
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, question, "OK");
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question36, "OK");
                    }
                }
                catch (Exception)
                {
                    // Any exception from the exchange or from reading the reply ends here with a
                    // generic error. A reply shorter than three bytes on the NACK path is one such
                    // case.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question13 + FicLangue.S_Question80, "OK");
                }

                SimpleVwMdl.isCommandBusy = false; // release    
            }
        }
        #endregion



        #region CANCEL USER COMMAND
        public ICommand CancelCommand { get; private set; }
        /// <summary>
        /// Pops the page. Any navigation exception is swallowed so that the busy flag is still
        /// released.
        /// </summary>
        private async Task cancelEdit()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;                 

                try
                {
                    await _navigation.PopAsync();
                }
                catch (Exception)
                {
                }
                SimpleVwMdl.isCommandBusy = false; // release    
            }
        }
        #endregion


        #region DELETE USER COMMAND
        public ICommand SupprimerUserCommand { get; private set; }
        /// <summary>
        /// Asks for confirmation, then asks the device to delete starting at the _numeroId of the
        /// user in the form. Sui and Pre are disabled before the question and stay disabled
        /// whatever the answer.
        /// </summary>
        private async Task supprimerUser()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;                 

                IsSuiButtonEnable = false;
                IsPreButtonEnable = false;

                var TaskResult = Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_ConfirmSuppressionUtilisateur, FicLangue.S_OUI, FicLangue.S_NON);
                await TaskResult;

                // The task has already completed at the await above, so reading Result does not
                // block. True is the S_OUI answer.
                if (TaskResult.Result == true)
                {
                    {
                        MessagingCenter.Send((object)this, "FormCentralUserDataCMD"); // ask for data from form

                        do
                        {
                            // wait for data to be received
                        } while (!_isDataUserReceived);
                    }

                    try
                    {
                        var bytequestion = ProtocolZenvinix.DeleteBlocUsers(_utilisateurFormulaire._numeroId, 1);
                        var bytereponse = await _sessionBle.SendZenvinixDataOverBle(bytequestion);

                        if (bytereponse.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question11, "OK");
                        }
                        else
                        {
                            // After a successful delete, the form is cleared with an empty
                            // UserInfo and locked, because the shown record is gone.
                            UserInfo _utilisateurFormulaireInit = new UserInfo();
                            MessagingCenter.Send((object)this, "FormCentralUserInitCMD", _utilisateurFormulaireInit);
                            IsFormulaireEnable = false;
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, "Suppression réussie", "OK");
                        }
                        // Cleared so that the next command waits for a fresh reply from the form.
                        _isDataUserReceived = false;
                    }
                    catch (Exception)
                    {
                    }
                }
                SimpleVwMdl.isCommandBusy = false; // release    
               }
        }
        #endregion


        #region RECHERCHE USER COMMAND
        public ICommand RechercherUserCommand { get; private set; }
        /// <summary>
        /// Starts a new search. IndexMemoire and the static history pointer both go back to 0, so
        /// the device is asked for the first match from index 0 and the history restarts.
        /// </summary>
        private async Task rechercherUser()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;                 

                IndexMemoire = 0;
                IndexMemoireListPointer = 0;

                {
                    MessagingCenter.Send((object)this, "FormCentralUserDataCMD"); // ask for data from form

                    do
                    {
                        // wait for data to be received
                    } while (!_isDataUserReceived);
                }

                alertNomNonTrouveFlag = false;
                try
                {
                    List<byte> result;
                    // With no search text, the name sent is a single space.
                    if (_isNomUserTrouveOK == null)
                    {
                        result = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.SearchUsersByName(" ", IndexMemoire));
                    }
                    else
                    {
                        result = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.SearchUsersByName(_isNomUserTrouveOK, IndexMemoire));
                    }

                    // Three reply shapes are handled. A lone NACK byte means nothing was found,
                    // and the form is cleared. A longer NACK reply still carries an index and a
                    // record. Any other reply is loaded as a normal hit.
                    if (result.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        if (result.Count ==1)
                        {
                            IsSuiButtonEnable = false;
                            IsPreButtonEnable = false;
                            UserInfo _utilisateurFormulaireInit = new UserInfo();
                            MessagingCenter.Send((object)this, "FormCentralUserInitCMD", _utilisateurFormulaireInit);

                            IsValidButtonEnable = false;
                            IsDeleteButtonEnable = false;
                        
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question12, "OK");
                        }
                        else
                        {
                            // After the status byte is dropped, bytes 0 and 1 hold the record
                            // index big-endian. The whole remaining list, index bytes included, is
                            // then handed to UserInfo.FromBytes.
                            result.RemoveAt(0);
                            uint MSBsize = result.ElementAt(0);
                            uint LSBsize = result.ElementAt(1);
                            // For example, bytes 0x01 and 0x2C give (1 << 8) + 44 = 300.
                            IndexMemoire = (MSBsize << 8) + LSBsize;

                            // An index of 2000 or more is treated as not found. Below that, the
                            // index is pushed on the history and IndexMemoire moves one past it,
                            // so from 300 the next forward search starts at 301.
                            if (IndexMemoire < 2000)
                            {
                                IsSuiButtonVisible = true;
                                IsPreButtonVisible = true;
                                IsSuiButtonEnable = true;
                                IsPreButtonEnable = false;

                                IndexMemoireList[IndexMemoireListPointer]= IndexMemoire;
                                IndexMemoireListPointer++;
                                IndexMemoire++;

                                UserInfo _utilisateurFormulaireInit = new UserInfo();
                                _utilisateurFormulaireInit.FromBytes(result);
                                SimpleVwMdl.userTmpSave = _utilisateurFormulaireInit;
                                MessagingCenter.Send((object)this, "FormCentralUserInitCMD", _utilisateurFormulaireInit);
                                IsDeleteButtonEnable = true;

                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question51, "OK");
                                // Marks the S_Question51 warning as shown, so the forward command
                                // skips it for the rest of this search.
                                alertNomNonTrouveFlag = true;
                            }
                            else
                            {
                                IsSuiButtonVisible = false;
                                IsPreButtonVisible = false;
                                IsSuiButtonEnable = false;
                                IsPreButtonEnable = false;

                                UserInfo _utilisateurFormulaireInit = new UserInfo();
                                MessagingCenter.Send((object)this, "FormCentralUserInitCMD", _utilisateurFormulaireInit);
                            
                                IsValidButtonEnable = false;

                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question12, "OK");
                            }
                        }
                    }
                    else
                    {
                        // Normal hit. Pre stays disabled because this is the first entry of the
                        // history, and Sui is enabled to look further. This path has no 2000 check
                        // on the index.
                        result.RemoveAt(0);
                        IsSuiButtonVisible = true;
                        IsPreButtonVisible = true;
                        IsSuiButtonEnable = true;
                        IsPreButtonEnable = false;
                        IsDeleteButtonEnable = true;

                        uint MSBsize = result.ElementAt(0);
                        uint LSBsize = result.ElementAt(1);
                        IndexMemoire = (MSBsize << 8) + LSBsize;
                        
                        IndexMemoireList[IndexMemoireListPointer] = IndexMemoire;
                        IndexMemoireListPointer++;
                        IndexMemoire++;
                        
                        UserInfo _utilisateurFormulaireInit = new UserInfo();
                        _utilisateurFormulaireInit.FromBytes(result);
                        SimpleVwMdl.userTmpSave = _utilisateurFormulaireInit;
                        MessagingCenter.Send((object)this, "FormCentralUserInitCMD", _utilisateurFormulaireInit);
                    }
                    _isDataUserReceived = false;

                }
                catch (Exception)
                {
                }

                SimpleVwMdl.isCommandBusy = false; // release    
            }
        }
        #endregion

        #region SUIVANT USER NOM COMMAND
        public ICommand SuivantNomUserCommand { get; private set; }
        /// <summary>
        /// Continues the search from IndexMemoire and pushes each new hit on the history. For
        /// example, after a hit at 300, IndexMemoire is 301. A reply with index 305 stores 305 at
        /// the pointer and raises the pointer to 2, and the increment at the end makes IndexMemoire
        /// 306.
        /// </summary>
        private async Task rechercherUserNomSuivant()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;                 

                {
                    MessagingCenter.Send((object)this, "FormCentralUserDataCMD"); // ask for data from form

                    do
                    {
                        // wait for data to be received
                    } while (!_isDataUserReceived);
                }

                try
                {
                    List<byte> result;
                    if (_isNomUserTrouveOK == null)
                    {
                        result = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.SearchUsersByName(" ", IndexMemoire));
                    }
                    else
                    {
                        result = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.SearchUsersByName(_isNomUserTrouveOK, IndexMemoire));
                    }

                    if (result.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        // A lone NACK byte means no further match. The form is cleared and both
                        // Sui and Pre are disabled.
                        if (result.Count==1)
                        {
                            IsSuiButtonEnable = false;
                            IsPreButtonEnable = false;
                            UserInfo _utilisateurFormulaireInit = new UserInfo();
                            MessagingCenter.Send((object)this, "FormCentralUserInitCMD", _utilisateurFormulaireInit);

                            IsValidButtonEnable = false;
                            IsDeleteButtonEnable = false;

                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question12, "OK");
                        }
                        else
                        {
                            result.RemoveAt(0);
                            uint MSBsize = result.ElementAt(0);
                            uint LSBsize = result.ElementAt(1);
                            IndexMemoire = (MSBsize << 8) + LSBsize;

                            if (IndexMemoire < 2000)
                            {
                                IndexMemoireList[IndexMemoireListPointer] = IndexMemoire;
                                IndexMemoireListPointer++;

                                IsSuiButtonEnable = true;
                                IsPreButtonEnable = true;

                                UserInfo _utilisateurFormulaireInit = new UserInfo();
                                _utilisateurFormulaireInit.FromBytes(result);
                                SimpleVwMdl.userTmpSave = _utilisateurFormulaireInit;
                                MessagingCenter.Send((object)this, "FormCentralUserInitCMD", _utilisateurFormulaireInit);
                                IsDeleteButtonEnable = true;

                                // The S_Question51 warning appears at most once per search.
                                if (alertNomNonTrouveFlag == false)
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question51, "OK");
                                    alertNomNonTrouveFlag = true;
                                }
                            }
                            else
                            {
                                // An index at or beyond 2000 loads nothing. Sui is disabled, but
                                // Pre stays enabled so the user can still step back.
                                IsSuiButtonEnable = false;
                                IsPreButtonEnable = true;
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question12, "OK");
                            }
                        }
                    }
                    else
                    {
                        result.RemoveAt(0);
                        uint MSBsize = result.ElementAt(0);
                        uint LSBsize = result.ElementAt(1);
                        IndexMemoire = (MSBsize << 8) + LSBsize;
                        IndexMemoireList[IndexMemoireListPointer] = IndexMemoire;
                        IndexMemoireListPointer++;

                        IsSuiButtonEnable = true;
                        IsPreButtonEnable = true;
                        IsDeleteButtonEnable = true;

                        UserInfo _utilisateurFormulaireInit = new UserInfo();
                        _utilisateurFormulaireInit.FromBytes(result);

                        MessagingCenter.Send((object)this, "FormCentralUserInitCMD", _utilisateurFormulaireInit);
                    }
                    _isDataUserReceived = false;

                    // Runs after every reply that did not throw, including not-found replies, so
                    // IndexMemoire always ends one past the value it held.
                    IndexMemoire++;
                }
                catch (Exception)
                {
                }

                SimpleVwMdl.isCommandBusy = false; // release    
            }
        }
        #endregion

        #region PRECEDENT USER NOM PAGE COMMAND
        public ICommand PrecedentNomUserCommand { get; private set; }
        /// <summary>
        /// Steps back one entry in the history and reloads that record by its stored index rather
        /// than by name.
        /// </summary>
        private async Task rechercherUserNomPrecedent()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;                 

                {
                    MessagingCenter.Send((object)this, "FormCentralUserDataCMD"); // ask for data from form

                    do
                    {
                        // wait for data to be received
                    } while (!_isDataUserReceived);
                }

                IsSuiButtonEnable = true;

                // The pointer counts stored entries, so after the decrement the previous record
                // sits at pointer - 1. For example, after a search and one forward step the
                // pointer is 2; it drops to 1 and entry 0, the first hit, is reloaded. At a
                // pointer of 1 it does not move, Pre is disabled, and entry 0 is reloaded.
                if (IndexMemoireListPointer > 1)
                    IndexMemoireListPointer--;
                else
                    IsPreButtonEnable = false;

                IndexMemoire = IndexMemoireList[IndexMemoireListPointer - 1];
               
                try
                {
                    // The form user's _IndexMemoire is zeroed here and later copied onto the
                    // reloaded user, so the reloaded record carries 0 in that field.
                    _utilisateurFormulaire._IndexMemoire = 0;
                    var result = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.SearchUsersByIdx(IndexMemoire));

                    if (result.ElementAt(0) == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        UserInfo _utilisateurFormulaireInit = new UserInfo();
                        MessagingCenter.Send((object)this, "FormCentralUserInitCMD", _utilisateurFormulaireInit);

                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question12, "OK");
                    }
                    else
                    {
                        result.RemoveAt(0);
                        UserInfo _utilisateurFormulaireInit = new UserInfo();
                        _utilisateurFormulaireInit.FromBytes(result);
                        _utilisateurFormulaireInit._IndexMemoire = _utilisateurFormulaire._IndexMemoire;
                        SimpleVwMdl.userTmpSave = _utilisateurFormulaireInit;
                        MessagingCenter.Send((object)this, "FormCentralUserInitCMD", _utilisateurFormulaireInit);
                    }
                    // IndexMemoire moves one past the reloaded index, so a following forward
                    // search starts there. The pointer already sits just above that entry, so the
                    // next hit overwrites the later part of the history.
                    IndexMemoire++;
                }
                catch (Exception)
                {
                }

                SimpleVwMdl.isCommandBusy = false; // release    
            }
        }
        #endregion
    }
}
