/*
 * Restores a saved text backup onto a central unit over a Bluetooth LE session, from a modal page
 * that lists the backup files. Choosing a file runs either a users-only restore or a full restore,
 * picked by a flag that GererBddVwMdl publishes through MessagingCenter. The full restore calls
 * the section loaders in a fixed order twice, first only to parse and validate, then to send. Each
 * loader reads the whole file, cuts out the text between two '#' markers, splits it into
 * semicolon-separated records and frames them. Most loaders copy a record into the shared
 * _currConfig only when the reply is neither empty nor a NACK. The static
 * SimpleVwMdl.isCommandBusy flag keeps two restores from running together, and
 * SimpleVwMdl.quitCommandActual is the shared abort flag that the cancel command, errors and the
 * loaders set and check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using m2000bt.View;

using Xamarin.Forms;

using m2000bt.Model;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.Model.ObjetModifie;
using m2000bt.Model.Interface;
using m2000bt.Model.Communication;

using m2000bt.ViewModel._Base;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    /// <summary>
    /// Relies on _navigation, _sessionBle, _currConfig and RaisePropertyChanged, none of which are
    /// declared in this class, so they come from BaseConfCentralVwMdl or above. One instance backs
    /// one modal page, and its constructor makes a MessagingCenter subscription that CleanUp
    /// removes.
    /// </summary>
    public class GererBddListVwMdl : BaseConfCentralVwMdl
    {
        /// <summary>
        /// Chooses the restore path in Handle_selectedItem. True runs ChargerBddUserString on the
        /// whole file. False is the default until a "FlagUserSave" message arrives, and it runs the
        /// full sectioned restore in ChargerBddToutString.
        /// </summary>
        public bool FlagUserOnlyList;

        #region variable
        public UserInfo _utilisateurFormulaire;
        #endregion

        public string _countValue;

        /// <summary>
        /// Status line shown to the user. The restore methods overwrite it with step messages and,
        /// while sending users, with a counter: the second of three users with no resend so far
        /// shows "TX: 2/3 Retry: 0".
        /// </summary>
        public string CountValue
        {
            get { return _countValue; }

            set
            {
                _countValue = value;
                RaisePropertyChanged("CountValue");
            }
        }

        #region methodes
        /// <summary>
        /// Runs on ListView selection. The method clears the selection itself at the end, which
        /// raises the event again with a null item; the null check below makes that second call
        /// return before any restore starts.
        /// </summary>
        public async void Handle_selectedItem(object sender, SelectedItemChangedEventArgs arg)
        {
            // The cast to ListView and the string read happen before the null check, so the
            // handler has to be attached to a ListView whose items are file name strings.
            var ListPicker = sender as ListView;

            string fichierSelecte = ListPicker.SelectedItem as string;
            // Hides the file list and keeps Cancel shown so the user can abort while the restore
            // runs; both restore methods set the same two flags again on entry.
            isButtonCancelVisible = true;
            isListFichierRestoreVisible2 = false;

            if (arg.SelectedItem == null)
            {
                return;
            }

            // Clears the shared busy flag before dispatching, so the chosen restore method takes
            // its working branch instead of the branch that only offers to abort a running
            // command.
            SimpleVwMdl.isCommandBusy = false;

            // The users-only path treats every non-comment line of the file as a user record,
            // while the full path looks for section markers and reads each section separately.
            if (FlagUserOnlyList)
            {
                await ChargerBddUserString(fichierSelecte, true);
            }
            else
            {
                await ChargerBddToutString(fichierSelecte);
            }

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Publishes a ProgressValueText built from tempo on the "progresstext" channel; this class
        /// only sends the message, and whoever subscribed to that name displays it.
        /// </summary>
        public void ProgressTextSave(UInt32 tempo)
        {
            ProgressValueText progressValueText = new ProgressValueText();
            progressValueText.setValue(tempo);
            MessagingCenter.Send<ProgressValueText>(progressValueText, "progresstext");
        }

        private bool _isProgressBarVisible { get; set; }
        /// <summary>
        /// Shows or hides the progress bar, raising PropertyChanged only when the value really
        /// changes. The section loaders set it true, and the two entry methods set it false in
        /// their non-busy branch when they finish.
        /// </summary>
        public bool IsProgressBarVisible
        {
            get { return _isProgressBarVisible; }
            set
            {
                if (_isProgressBarVisible != value)
                {
                    _isProgressBarVisible = value;
                    RaisePropertyChanged("IsProgressBarVisible");
                }
            }
        }

        private String[] _ListFichierRestore2 { get; set; }
        /// <summary>
        /// File names offered for restore. It is set once in the constructor and never refreshed,
        /// so a file written after the page opens appears only when a new view model is built.
        /// </summary>
        public String[] ListFichierRestore2
        {
            get { return _ListFichierRestore2; }
            set
            {
                _ListFichierRestore2 = value;
                RaisePropertyChanged("ListFichierRestore2");
            }
        }

        private bool _isListFichierRestoreVisible2 { get; set; }
        /// <summary>
        /// Visibility of the file list. Unlike the other flags here, PropertyChanged is raised on
        /// every set, even when the value is unchanged, because the notify call sits outside the
        /// comparison.
        /// </summary>
        public bool isListFichierRestoreVisible2
        {
            get { return _isListFichierRestoreVisible2; }
            set
            {
                if (_isListFichierRestoreVisible2 != value)
                {
                    _isListFichierRestoreVisible2 = value;
                }
                RaisePropertyChanged("isListFichierRestoreVisible2");
            }
        }

        private bool _isButtonCancelVisible { get; set; }
        /// <summary>
        /// Visibility of the Cancel button; it raises PropertyChanged only on change. Every
        /// assignment in this class sets it to true.
        /// </summary>
        public bool isButtonCancelVisible
        {
            get { return _isButtonCancelVisible; }
            set
            {
                if (_isButtonCancelVisible != value)
                {
                    _isButtonCancelVisible = value;
                    RaisePropertyChanged("isButtonCancelVisible");
                }
            }
        }
        #endregion

        #region constructeur
        /// <summary>
        /// Builds the page state in this order: show the list and Cancel, hide the wait indicator,
        /// load the backup file names, set the opening prompt, subscribe to the flag message and
        /// wire the cancel command. The subscription made here stays until CleanUp runs.
        /// </summary>
        public GererBddListVwMdl(INavigation nav)
        {
            _navigation = nav;

            isListFichierRestoreVisible2 = true;
            isButtonCancelVisible = true;
            IsWaitVisible = false;

            List<string> sortedList = new List<string>();
            // Resolves the platform file service registered with Xamarin.Forms DependencyService;
            // every section loader resolves it again to read the chosen file.
            var service = DependencyService.Get<InterfaceFichierManipulation>();

            string[] ListeFichierCSV = service.GetDirList("vazio", true);
            foreach (var fichier in ListeFichierCSV)
            {
                // Keeps names that contain ".txt" and also "BACKUP" or "USERS". string.Contains is
                // ordinal and case-sensitive, so "BACKUP_1.txt" and "x_USERS.txt" are kept while
                // "backup.txt" and "USERS.csv" are dropped. The order of the directory listing is
                // kept.
                if (fichier.Contains(".txt"))
                {
                    if (fichier.Contains("BACKUP") || fichier.Contains("USERS"))
                    {
                        sortedList.Add(fichier);
                    }
                }
            }
            // Assigning the finished array raises a single property notification for the whole
            // list.
            ListFichierRestore2 = sortedList.ToArray();

            // Opening instruction text. The restore methods replace it while they run, and
            // ChargerBddUserString blanks it before closing the page.
            CountValue = FicLangue.S_Question37;

            // get the information of the bool "FlagUserSave" from GererBddVwMdl
            MessagingCenter.Subscribe<GererBddVwMdl, bool>(this, "FlagUserSave", (sender, arg) =>
            {
                // Stores the users-only choice that GererBddVwMdl sends under "FlagUserSave". The
                // value counts only if it arrives before a file is picked, because
                // Handle_selectedItem reads it at selection time. CleanUp removes this
                // subscription.
                FlagUserOnlyList = arg;
            });


            // Bound cancel action; the lambda only forwards to CancelCommandT and awaits it.
            CancelCommand = new Command(async () =>
            {
                await CancelCommandT();
            });
        }
        #endregion

        #region Progress bar
        /// <summary>
        /// Publishes a ProgressValue on the "progressbar" channel. Every caller in this class
        /// passes a fraction from 0.0 to 1.0 and 50 as tempo; for example, 2 of 8 items sent gives
        /// 0.25.
        /// </summary>
        public void ProgressLoadBar(double value, UInt32 tempo)
        {
            ProgressValue progressValue = new ProgressValue();
            progressValue.setValue(value, tempo);
            MessagingCenter.Send<ProgressValue>(progressValue, "progressbar");
        }


        #endregion

        /// <summary>
        /// Removes the "FlagUserSave" subscription made in the constructor, so this instance stops
        /// receiving the flag once its page is gone.
        /// </summary>
        public void CleanUp()
        {
            MessagingCenter.Unsubscribe<GererBddVwMdl, bool>(this, "FlagUserSave");
        }

        /// <summary>
        /// Closes the modal restore page. Any exception from PopModalAsync is swallowed, so callers
        /// get no sign that closing failed.
        /// </summary>
        public async Task FermerEcranT()
        {
            try
            {
                await _navigation.PopModalAsync();

            }
            catch (Exception)
            {
            }
        }
        private bool _IsWaitVisible { get; set; }
        /// <summary>
        /// Wait indicator visibility, raising PropertyChanged only on change. The constructor sets
        /// it false, and nothing in this class sets it true.
        /// </summary>
        public bool IsWaitVisible
        {
            get { return _IsWaitVisible; }
            set
            {
                if (_IsWaitVisible != value)
                {
                    _IsWaitVisible = value;
                    RaisePropertyChanged("IsWaitVisible");
                }
            }
        }

        #region Commandes
        /// <summary>
        /// Exposed for binding. The setter is private, so only code in this class, here the
        /// constructor, can assign the command.
        /// </summary>
        public ICommand CancelCommand { private set; get; }
        #endregion

        #region Taches
        /// <summary>
        /// Raises the shared abort flag first, so a running restore stops at its next check of
        /// quitCommandActual. The page is closed here only when no command is busy; while a restore
        /// runs, that restore closes the page itself when it returns.
        /// </summary>
        public async Task CancelCommandT()
        {
            SimpleVwMdl.quitCommandActual = true;
            if (!SimpleVwMdl.isCommandBusy)
            {
                SimpleVwMdl.isCommandBusy = true;
                // FermerEcranT is started without awaiting, so the busy flag is cleared as soon as
                // the pop begins rather than after it completes.
                FermerEcranT();
                SimpleVwMdl.isCommandBusy = false;
            }

        }
        #endregion

        // 003-01 Charger un fichier de restauration USER SEUL
        public async Task ChargerBddUserString(string FichierSelect, bool flagteste)
        {
            // Users-only restore. The flow is confirm, parse, sort by id, reject duplicate ids,
            // then send an opening block with index 0, one block per user with indices 1 to n, and
            // a closing block with index 0xFFFF. The page is closed at the end whatever happened.
            isListFichierRestoreVisible2 = false;
            isButtonCancelVisible = true;
            List<UserInfo> userNotOrdered = new List<UserInfo>();

            // Entered only when no other command holds the busy flag; otherwise the else branch
            // asks whether to abort the running one.
            if (!SimpleVwMdl.isCommandBusy)
            {
                // variable temporaire de trame et de sens
                List<byte> dataToSend = new List<byte>();
                List<byte> dataReceived = new List<byte>();
                List<byte> trameToSend = new List<byte>();
                // Shared loop index for the parse, duplicate check and send loops; each loop
                // resets it before use.
                int k = 0;
                // Claims the busy flag for the whole restore. It is released after the answer
                // branch, whether the user agreed or not.
                SimpleVwMdl.isCommandBusy = true;

                // Starts with a cleared abort flag, so a cancel left over from an earlier run does
                // not stop this one.
                SimpleVwMdl.quitCommandActual = false;

                // Mise a jour barre de chargement
                ProgressLoadBar(0.0, 50);
                IsProgressBarVisible = true;

                // Question utilisateur 
                var answer = await App.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question00 + FicLangue.S_Question15, FicLangue.S_OUI, FicLangue.S_NON);
                // The bar is set to full right after the answer, whether it was yes or no.
                ProgressLoadBar(1.0, 50);

                // Message sur processTextSend
                CountValue = FicLangue.S_Question60;
                // The delay keeps the parse message visible before parsing begins.
                await Task.Delay(1000);

                // Declining skips everything down to the busy-flag release, and the page still
                // closes at the end.
                if (answer)
                {
                    // ouvre le fichier et recuperer un tableau
                    try
                    {
                        var service = DependencyService.Get<InterfaceFichierManipulation>();

                        // Reads the selected file's text through the platform service. Every
                        // loader in this class passes true as the second argument.
                        string fileContent = service.readUserData(FichierSelect, true);

                        string[] stringSeparators = new string[] { "\n" };
                        // Splits on "\n" only. Files with "\r\n" endings therefore keep a trailing
                        // "\r" on each line, which the field split below treats as one more
                        // separator.
                        string[] Lines = fileContent.Split(stringSeparators, StringSplitOptions.None);

                        Int32 Num = 0;
                        Double Value = 0;
                        Boolean flagErrorFileSize = false;

                        if (Lines.Length == 0)
                        {
                            flagErrorFileSize = true;
                        }

                        else
                        {
                            //Ajout des données utilisateurs
                            for (k = 0; k < Lines.Length; k++)
                            {
                                UserInfo uPart = new UserInfo();

                                string UsTemp = Lines[k];
                                // Lines of length 0 or 1 (empty lines and a lone "\r") and lines
                                // starting with '#' are skipped with continue, so markers and
                                // comment lines do not end the parse.
                                if (UsTemp.Length <= 1) { continue; }
                                if (UsTemp.Substring(0, 1) == "#") { continue; }

                                // Field layout: 0 _nom, 1 _prenom, 2 _numeroId, 3 _etatSynchro, 4
                                // _rollingCode, 5 _recyclant, 6 _codeCopie, 7 _numGroup, 8
                                // _finValidite, 9 _isPermanent. A line with fewer than ten fields
                                // throws on indexing, and the catch block ends the restore with
                                // the load error.
                                string[] UsSplit = UsTemp.Split(';', '\r');

                                // An empty first field or a raised abort flag stops parsing with
                                // break rather than continue, so later lines are ignored. After an
                                // empty field, the users read so far are still sorted, checked and
                                // sent; after an abort, nothing is sent.
                                if ((UsSplit[0] == "") || SimpleVwMdl.quitCommandActual) { break; }

                                // Names longer than CentralUser_Cst.MAX_LEN_NOM are cut to that
                                // many characters rather than rejected, and _prenom follows the
                                // same rule with MAX_LEN_PRENOM.
                                if (UsSplit[0].Length <= CentralUser_Cst.MAX_LEN_NOM) { uPart._nom = UsSplit[0]; }
                                else { uPart._nom = UsSplit[0].Substring(0, CentralUser_Cst.MAX_LEN_NOM); }

                                if (UsSplit[1].Length <= CentralUser_Cst.MAX_LEN_PRENOM) { uPart._prenom = UsSplit[1]; }
                                else { uPart._prenom = UsSplit[1].Substring(0, CentralUser_Cst.MAX_LEN_PRENOM); }

                                // A failed TryParse sets Num to 0, so a blank or non-numeric field
                                // becomes 0. The casts truncate in the default unchecked context:
                                // -1 becomes 4294967295 as uint, and 300 becomes 44 as byte.
                                Int32.TryParse(UsSplit[2], out Num);
                                uPart._numeroId = (uint)Num;

                                Int32.TryParse(UsSplit[3], out Num);
                                uPart._etatSynchro = (byte)Num;

                                Int32.TryParse(UsSplit[4], out Num);
                                uPart._rollingCode = (ushort)Num;

                                Int32.TryParse(UsSplit[5], out Num);
                                uPart._recyclant = (byte)Num;

                                Int32.TryParse(UsSplit[6], out Num);
                                uPart._codeCopie = (byte)Num;

                                Int32.TryParse(UsSplit[7], out Num);
                                uPart._numGroup = (ushort)Num;

                                // 14/05/2009 18:12:11
                                string[] Data = UsSplit[8].Split('/', ' ', ':');
                                // Field 8, written as "dd/mm/yyyy hh:mm:ss", is split on '/', ' '
                                // and ':' into six parts, and only parts 0 to 2 are used, so the
                                // time of day is dropped. The starting values 2000, 1 and 1 do not
                                // survive a failed parse because TryParse writes 0, and DateTime
                                // then throws for a zero year, month or day.
                                int annee = 2000;
                                int.TryParse(Data[2], out annee);
                                int mois = 1;
                                int.TryParse(Data[1], out mois);
                                int jour = 1;
                                int.TryParse(Data[0], out jour);

                                uPart._finValidite = new DateTime(annee, mois, jour);


                                // Only "false" in any letter case, or "0", gives a non-permanent
                                // user; anything else, including an empty field, gives a permanent
                                // one.
                                if ((UsSplit[9].ToLower() == "false") || (UsSplit[9] == "0")) { uPart._isPermanent = false; }
                                else { uPart._isPermanent = true; }

                                userNotOrdered.Add(uPart);

                            }
                            await Task.Delay(500);
                            // Message sur processTextSend
                            ProgressLoadBar((0.5), 50);
                            CountValue = FicLangue.S_Question61;
                            await Task.Delay(1000);

                            // Tri les utilisateurs
                            userNotOrdered.Sort(delegate (UserInfo x, UserInfo y)
                            {
                                // Sorts ascending by _numeroId so equal ids sit next to each
                                // other, which lets the duplicate check compare neighbours only.
                                // It also fixes the send order, since block indices follow list
                                // position.
                                return x._numeroId.CompareTo(y._numeroId);
                            });
                        }

                        bool flagErrorId = false;
                        // Neighbour scan on the sorted list: for ids 3, 7, 7, 9 it stops at k = 1.
                        // With zero or one user there is nothing to compare.
                        if (userNotOrdered.Count > 1)
                        {
                            for (k = 0; k < userNotOrdered.Count - 1; k++)
                            {
                                if (userNotOrdered[k]._numeroId == userNotOrdered[k + 1]._numeroId) //ERR
                                {
                                    flagErrorId = true;
                                    break;
                                }
                            }
                        }

                        // Errors are reported in this order and at most one alert appears; with
                        // any of them nothing is sent. A raised abort flag also skips sending,
                        // with no message at this point.
                        if (flagErrorFileSize)
                        {
                            await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question15, "OK");
                        }

                        else if (flagErrorId)
                        {
                            await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "ID" + " - " + FicLangue.S_DonneesErronee, "OK");
                        }

                        else if (!SimpleVwMdl.quitCommandActual)
                        {
                            // Counts resends for the status line and is shared by the opening
                            // block and the per-user loop.
                            int retryInt = 0;

                            //Envoi des paramètres ce jour
                            //add 25/01/2016
                            // envoi du premier bloc
                            k = 0;
                            // The three buffers are reused for every block, so each send starts by
                            // clearing them.
                            dataToSend.Clear();
                            dataReceived.Clear();
                            trameToSend.Clear();

                            // The opening block carries the first sorted user with index 0, and
                            // the loop below sends that same user again as index 1. If no user was
                            // parsed, element 0 does not exist, the access throws, and the catch
                            // block reports the load error.
                            dataToSend.AddRange(userNotOrdered[k].toByte());
                            trameToSend = ProtocolZenvinix.AddNewsBlocUsers(dataToSend, (ushort)(k));
                            dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);
                            // A reply of at most one byte counts as no answer. The user is warned,
                            // the block is resent exactly once, and the second reply is not
                            // checked.
                            if (dataReceived.Count <= 1)
                            {
                                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");

                                dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                                retryInt = retryInt + 1;
                            }

                            // Sends user k with block index k + 1. Progress is k / n before each
                            // send, so for 4 users it shows 0, 0.25, 0.5 and 0.75 and never
                            // reaches 1.0 inside this loop.
                            for (k = 0; k < userNotOrdered.Count; k++)
                            {
                                CountValue = "TX: " + (k + 1) + "/" + userNotOrdered.Count + " Retry: " + retryInt;
                                Value = ((Double)k) / ((Double)userNotOrdered.Count);
                                ProgressLoadBar(Value, 50);

                                dataToSend.Clear();
                                dataReceived.Clear();
                                trameToSend.Clear();

                                dataToSend.AddRange(userNotOrdered[k].toByte());
                                trameToSend = ProtocolZenvinix.AddNewsBlocUsers(dataToSend, (ushort)(k + 1));
                                dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);
                                if (dataReceived.Count <= 1)
                                {
                                    // The signal warning appears only for the first user; later
                                    // short replies are resent without a message and counted in
                                    // retryInt.
                                    if (k == 0)
                                    {
                                        await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");
                                    }

                                    dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                                    retryInt = retryInt + 1;
                                }

                                // The abort flag is checked after each user is sent, so a cancel
                                // takes effect before the next user and never inside a block.
                                if (SimpleVwMdl.quitCommandActual)
                                {
                                    break;
                                }
                            }

                            // When aborted, the closing block is not sent and the abort message
                            // takes the place of the success message.
                            if (SimpleVwMdl.quitCommandActual)
                            {
                                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question14, "OK");
                            }
                            else
                            {
                                // fin initialisation
                                dataToSend.Clear();
                                dataReceived.Clear();
                                trameToSend.Clear();

                                // The closing block uses the same block format with a default
                                // UserInfo and index 0xFFFF. Its reply is not examined, and the
                                // success alert follows whatever came back.
                                UserInfo specialUserForCompare = new UserInfo();

                                dataToSend.AddRange(specialUserForCompare.toByte());
                                trameToSend = ProtocolZenvinix.AddNewsBlocUsers(dataToSend, 0xFFFF);
                                dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                                await App.Current.MainPage.DisplayAlert(FicLangue.S_Question06, FicLangue.S_Question15, "OK");
                            }
                        }

                        // fin de l'envoi / sauvegarde ou pas
                    }
                    catch // This is the generic exception handler.
                   // This catches any exceptions that were not handled in previous catch blocks. 
                   //It is always good programming to include this kind of catch block.
                    {
                        // Any exception from reading, parsing or sending ends up here, for example
                        // a line with too few fields, a zero date part or an empty user list. The
                        // busy flag is still released after this.
                        await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_ChargerLaBdd, "OK");
                    }
                }

                // Releases the busy flag and hides the bar in both the yes and no cases, so a
                // later selection can start a new restore.
                SimpleVwMdl.isCommandBusy = false;
                IsProgressBarVisible = false;

            }

            else
            {
                // Reached when a command already holds the busy flag. Agreeing raises the abort
                // flag, which the running restore checks between records.
                var answer2 = await App.Current.MainPage.DisplayAlert("Question:", FicLangue.S_Question14, FicLangue.S_OUI, FicLangue.S_NON);
                if (answer2)
                {
                    SimpleVwMdl.quitCommandActual = true;
                }
            }

            // Both branches end here: the status text is blanked, a 1 ms delay yields once, and
            // the modal page is closed without awaiting the pop.
            CountValue = " ";
            await Task.Delay(1);
            FermerEcranT();
        }


        // 003-02 Envoyer au modem bluetooth les paramètres utilisateurs
        public async Task ChargerBddToutUserString(string FichierSelect, bool ChargerFlag)
        {
            // User section loader of the full restore, reading the text between #UTILISATEURS and
            // #GENERALE. With ChargerFlag false it only parses and validates; with true it also
            // sends an opening block, one block per user and a closing block. The label is set
            // before the abort check, so an aborted run still shows this step's text.
            CountValue = FicLangue.S_Question39[8];
            // Returns at once if an earlier loader or pass raised the abort flag; every section
            // loader starts with this check.
            if (SimpleVwMdl.quitCommandActual)
            {
                return;
            }

            List<UserInfo> userNotOrdered = new List<UserInfo>();
            List<byte> dataToSend = new List<byte>();
            List<byte> dataReceived = new List<byte>();
            List<byte> trameToSend = new List<byte>();
            int k = 0;

            ProgressLoadBar(0.0, 50);
            IsProgressBarVisible = true;

            try
            {
                // ouvre le fichier et recuperer un tableau
                var service = DependencyService.Get<InterfaceFichierManipulation>();

                // analyse du fichier
                string fileContent = service.readUserData(FichierSelect, true);

                // The marker positions set the required file layout, because each loader takes the
                // text from its own marker up to the next one, so #UTILISATEURS must come before
                // #GENERALE. Across all loaders the expected order is #UTILISATEURS, #GENERALE,
                // #RELAIS, #PLAGESHORAIRES, #JOURSFERIES, #PERIODESFERIEES, #JOURSSPECIAUX,
                // #PERIODESPECIAUX, #GROUPES, #FIN.
                int Num1 = fileContent.IndexOf("#UTILISATEURS");
                int Num2 = fileContent.IndexOf("#GENERALE");

                // A missing marker raises the abort flag, which stops the remaining loaders at
                // their entry check and keeps ChargerBddToutString from starting its sending pass.
                if ((Num1 == -1) || (Num2 == -1))
                {
                    SimpleVwMdl.quitCommandActual = true;
                }

                // Takes the text after the marker up to the next marker. For
                // "#UTILISATEURS\nX\n#GENERALE", with markers at 0 and 16, the start is 13 and the
                // length is 16 - 0 - 13 = 3, giving "\nX\n".
                string userLines = fileContent.Substring(Num1 + "#UTILISATEURS".Length,
                    Num2 - Num1 - "#UTILISATEURS".Length);

                string[] stringSeparators = new string[] { "\n" };
                string[] Lines = userLines.Split(stringSeparators, StringSplitOptions.None);

                // Progress and the parse message are shown only in the sending pass; the
                // one-second delay after them runs in both passes.
                if (ChargerFlag)
                {
                    ProgressLoadBar(1.0, 50);
                    CountValue = FicLangue.S_Question60;
                }
                await Task.Delay(1000);

                Int32 Num = 0;
                Double Value = 0;
                Boolean flagErrorFileSize = false;

                if (Lines.Length == 0)
                {
                    flagErrorFileSize = true;
                }

                else
                {
                    //Ajout des données utilisateurs
                    for (k = 0; k < Lines.Length; k++)
                    {
                        UserInfo uPart = new UserInfo();

                        string UsTemp = Lines[k];
                        if (UsTemp.Length <= 1) { continue; }
                        if (UsTemp.Substring(0, 1) == "#") { continue; }

                        string[] UsSplit = UsTemp.Split(';', '\r');
                        int ipos = UsSplit.Count();

                        // As in the users-only restore, an empty first field ends the user parse
                        // with break. The other section loaders skip such a line with continue
                        // instead. Blank lines were already skipped by the length check above.
                        if (UsSplit[0] == "") { break; }

                        if (SimpleVwMdl.quitCommandActual) { break; }

                        if (UsSplit[0].Length <= CentralUser_Cst.MAX_LEN_NOM) { uPart._nom = UsSplit[0]; }
                        else { uPart._nom = UsSplit[0].Substring(0, CentralUser_Cst.MAX_LEN_NOM); }

                        if (UsSplit[1].Length <= CentralUser_Cst.MAX_LEN_PRENOM) { uPart._prenom = UsSplit[1]; }
                        else { uPart._prenom = UsSplit[1].Substring(0, CentralUser_Cst.MAX_LEN_PRENOM); }

                        // Same field layout, truncation and 0-on-failure parsing as
                        // ChargerBddUserString, including the wrap-around of the numeric casts.
                        Int32.TryParse(UsSplit[2], out Num);
                        uPart._numeroId = (uint)Num;

                        Int32.TryParse(UsSplit[3], out Num);
                        uPart._etatSynchro = (byte)Num;

                        Int32.TryParse(UsSplit[4], out Num);
                        uPart._rollingCode = (ushort)Num;

                        Int32.TryParse(UsSplit[5], out Num);
                        uPart._recyclant = (byte)Num;

                        Int32.TryParse(UsSplit[6], out Num);
                        uPart._codeCopie = (byte)Num;

                        Int32.TryParse(UsSplit[7], out Num);
                        uPart._numGroup = (ushort)Num;

                        // 14/05/2009 18:12:11
                        string[] Data = UsSplit[8].Split('/', ' ', ':');
                        // Day, month and year are parsed as in the users-only restore. A zero part
                        // makes the DateTime constructor throw, and the catch block turns that
                        // into the load error and the abort flag.
                        int annee = 2000;
                        int.TryParse(Data[2], out annee);
                        int mois = 1;
                        int.TryParse(Data[1], out mois);
                        int jour = 1;
                        int.TryParse(Data[0], out jour);

                        uPart._finValidite = new DateTime(annee, mois, jour);


                        if ((UsSplit[9].ToLower() == "false") || (UsSplit[9] == "0")) { uPart._isPermanent = false; }
                        else { uPart._isPermanent = true; }


                        userNotOrdered.Add(uPart);

                    }

                    // The delays and status updates run only in the sending pass, which keeps the
                    // parse pass short.
                    if (ChargerFlag)
                    {
                        await Task.Delay(500);
                        // Message sur processTextSend
                        ProgressLoadBar((0.5), 50);
                        CountValue = FicLangue.S_Question61;
                        await Task.Delay(1000);
                    }

                    // Tri les utilisateurs
                    userNotOrdered.Sort(delegate (UserInfo x, UserInfo y)
                    {
                        // Sorted by id so duplicates are neighbours; block indices in the sending
                        // pass follow this order.
                        return x._numeroId.CompareTo(y._numeroId);
                    });
                }

                bool flagErrorId = false;
                // Besides duplicates, this loader rejects id 0. Because the list is sorted
                // ascending, an id of 0 can only be at index 0, and the scan reaches it only when
                // there are at least two users. The duplicate test comes first, so ids 0, 0 are
                // reported as a duplicate.
                bool flagErrorIdIsZero = false;

                if (userNotOrdered.Count > 1)
                {
                    for (k = 0; k < userNotOrdered.Count - 1; k++)
                    {
                        if (userNotOrdered[k]._numeroId == userNotOrdered[k + 1]._numeroId) //ERR
                        {
                            flagErrorId = true;
                            break;
                        }
                        else if (userNotOrdered[k]._numeroId == 0)
                        {
                            flagErrorIdIsZero = true;
                            break;
                        }
                    }
                }

                // These alerts do not raise the abort flag. In a full restore the sending pass
                // therefore still runs, sends the other sections and shows the same alert again
                // without sending any user.
                if (flagErrorFileSize)
                {
                    await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question15, "OK");
                }

                else if (flagErrorId)
                {
                    await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "ID" + " - " + FicLangue.S_DonneesErronee, "OK");
                }

                else if (flagErrorIdIsZero)
                {
                    await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "ID" + " = ZERO ", "OK");
                }
                else
                {
                    // Nothing below is sent during the parse pass.
                    if (ChargerFlag)
                    {
                        //Envoi des paramètres ce jour
                        //add 25/01/2016
                        int retryInt = 0;

                        // With an empty user section, and after a warning, the device still gets
                        // an opening block with index 0 and a default UserInfo. The closing block
                        // below follows, because the abort check after this branch applies to both
                        // cases.
                        if (userNotOrdered.Count == 0)
                        {
                            dataToSend.Clear();
                            dataReceived.Clear();
                            trameToSend.Clear();

                            UserInfo specialUserForCompare = new UserInfo();

                            dataToSend.AddRange(specialUserForCompare.toByte());
                            if (ChargerFlag)
                            {
                                await App.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.TabSecUsersTitre + " = ZERO ", "OK");
                                trameToSend = ProtocolZenvinix.AddNewsBlocUsers(dataToSend, 0);
                                dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                            }
                        }

                        else
                        {
                            // Shows how many users are about to be sent.
                            CountValue = FicLangue.S_Question19 + " = " + userNotOrdered.Count;
                            // debut initialisation
                            dataToSend.Clear();
                            dataReceived.Clear();
                            trameToSend.Clear();

                            // Unlike the users-only restore, the opening block with index 0
                            // carries a default UserInfo, and its reply is not checked.
                            UserInfo specialUserForCompare = new UserInfo();

                            dataToSend.AddRange(specialUserForCompare.toByte());
                            trameToSend = ProtocolZenvinix.AddNewsBlocUsers(dataToSend, 0);

                            // envoi du premier gestion    
                            if (ChargerFlag)
                            {
                                dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);
                            }

                            // Block indices run from 1 to n in sorted order; for three users the
                            // device sees 0, 1, 2, 3 and then 0xFFFF.
                            for (k = 0; k < userNotOrdered.Count; k++)
                            {
                                CountValue = "TX: " + (k + 1) + "/" + userNotOrdered.Count + " Retry: " + retryInt;
                                Value = ((Double)k) / ((Double)userNotOrdered.Count);
                                ProgressLoadBar(Value, 50);

                                dataToSend.Clear();
                                dataReceived.Clear();
                                trameToSend.Clear();

                                dataToSend.AddRange(userNotOrdered[k].toByte());
                                trameToSend = ProtocolZenvinix.AddNewsBlocUsers(dataToSend, (ushort)(k + 1));

                                if (ChargerFlag)
                                {
                                    dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                                    // Same one-resend rule as the users-only restore: a reply of
                                    // at most one byte triggers a warning on the first user only,
                                    // one resend and a retry count.
                                    if (dataReceived.Count <= 1)
                                    {
                                        if (k == 0)
                                        {
                                            await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");
                                        }

                                        dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                                        retryInt = retryInt + 1;
                                    }
                                }

                                if (SimpleVwMdl.quitCommandActual)
                                {
                                    break;
                                }
                            }
                        }


                        // If an abort was raised while sending, it is reported and the closing
                        // block is left out.
                        if (SimpleVwMdl.quitCommandActual)
                        {
                            await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question14, "OK");
                        }
                        else
                        {

                            // fin initialisation
                            dataToSend.Clear();
                            dataReceived.Clear();
                            trameToSend.Clear();

                            UserInfo specialUserForCompare = new UserInfo();

                            dataToSend.AddRange(specialUserForCompare.toByte());
                            // Closing block with index 0xFFFF. A short reply only produces a
                            // warning, with no resend and no abort.
                            trameToSend = ProtocolZenvinix.AddNewsBlocUsers(dataToSend, 0xFFFF);
                            if (ChargerFlag)
                            {
                                dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                                if (dataReceived.Count <= 1)
                                {
                                    await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER - 0xFFFF", "OK");
                                }
                            }
                        }

                    }
                }

                //finally, free memory
                Lines = null;
            }
            catch
            {
                // Any exception, such as a missing field, raises the abort flag. When this happens
                // in the parse pass, the sending pass never starts.
                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_ChargerLaBdd, "OK");
                SimpleVwMdl.quitCommandActual = true;
            }

        }

        // 004-00 Envoyer au modem bluetooth les paramètres de relais et temporisation
        public async Task ChargerBddToutRelayString(string FichierSelect, bool flagteste)
        {
            // Relay section loader for #RELAIS to #PLAGESHORAIRES. It parses up to four relay
            // lines into one ConfAllRelais and serialises it in a single SET_CONFIG_RELAY frame.
            // In the sending pass it replaces _currConfig._relais when the reply is neither empty
            // nor a NACK.
            CountValue = FicLangue.S_Question39[1];
            if (SimpleVwMdl.quitCommandActual)
            {
                return;
            }

            List<byte> dataToSend = new List<byte>();
            List<byte> dataReceived = new List<byte>();
            List<byte> trameToSend = new List<byte>();

            int k;

            // Fixed-slot holder: lines fill _confRelais[0] to [3] in file order, and slots with no
            // line are left as the constructor set them.
            ConfAllRelais CARelaisNotOrdered = new ConfAllRelais();

            ProgressLoadBar(0.0, 50);
            IsProgressBarVisible = true;

            try
            {
                // ouvre le fichier et recuperer un tableau
                var service = DependencyService.Get<InterfaceFichierManipulation>();

                // analyse du fichier
                string fileContent = service.readUserData(FichierSelect, true);

                int Num1 = fileContent.IndexOf("#RELAIS");
                int Num2 = fileContent.IndexOf("#PLAGESHORAIRES");

                if ((Num1 == -1) || (Num2 == -1))
                {
                    SimpleVwMdl.quitCommandActual = true;
                }

                string userLines = fileContent.Substring(Num1 + "#RELAIS".Length,
                    Num2 - Num1 - "#RELAIS".Length);

                string[] stringSeparators = new string[] { "\n" };
                string[] Lines = userLines.Split(stringSeparators, StringSplitOptions.None);

                Double Value = 0;

                MList<ConfRelais> listeRelais = new MList<ConfRelais>();

                if (Lines.Length != 0)
                {
                    int nombreValeur = Lines.Length;
                    int nombreRelais = 0;

                    //Ajout des données
                    for (k = 0; k < Lines.Length; k++)
                    {
                        ConfRelais confRelais = new ConfRelais();
                        UserInfo _utilisateurTemp = new UserInfo();

                        string UsTemp = Lines[k];
                        string[] UsSplit = UsTemp.Split(';', '\r');
                        Int32 Num = UsSplit.Count();

                        // Lines with an empty first field, including the empty piece before the
                        // first newline, are skipped and not counted as relays.
                        if (UsSplit[0] == "") { continue; }

                        if (SimpleVwMdl.quitCommandActual) { break; }

                        Value = ((Double)k) * (1.0 / ((Double)nombreValeur));
                        ProgressLoadBar((Value), 50);

                        // 0;0;0;0;1;01:00:00
                        if (UsSplit[0] == "0") { confRelais._isConditionnalInputEnable = false; }
                        else { confRelais._isConditionnalInputEnable = true; }

                        // Fields: 0 _isConditionnalInputEnable and 1 _isRelaiEnable, where only
                        // "0" means false; 2 mode; 3 _numPlgHorGestionNormale; 4
                        // _numPlgHorOuvertureForcee; 5 delay as hh:mm or hh:mm:ss.
                        if (UsSplit[1] == "0") { confRelais._isRelaiEnable = false; }
                        else { confRelais._isRelaiEnable = true; }

                        byte modeRelai = 0;
                        // Any parsed byte is cast to E_ModeRelai as is, and a failed parse gives
                        // 0.
                        byte.TryParse(UsSplit[2], out modeRelai);
                        confRelais.ModeEnum = (ConfRelay_Cst.E_ModeRelai)(modeRelai);

                        // TryParse writes straight into the two _numPlgHor fields and stores 0
                        // when the text is not a byte.
                        byte.TryParse(UsSplit[3], out confRelais._numPlgHorGestionNormale);

                        byte.TryParse(UsSplit[4], out confRelais._numPlgHorOuvertureForcee);


                        int h1 = 0, m1 = 0, s1 = 0;
                        // The delay is read at fixed positions. "01:00:00" gives 1 h. "01:30" is
                        // shorter than 8 characters, so the seconds part is empty, parses to 0,
                        // and the delay is 1 h 30 min. A value shorter than 5 characters throws in
                        // Substring and ends in the catch block.
                        string sTempo = UsSplit[5];
                        string sTempo_Hour_Tag = sTempo.Substring(0, 2);
                        string sTempo_Minute_Tag = sTempo.Substring(3, 2);
                        string sTempo_Second_Tag = (sTempo.Length >= 8) ? sTempo.Substring(6, 2) : "";

                        int.TryParse(sTempo_Hour_Tag, out h1);
                        int.TryParse(sTempo_Minute_Tag, out m1);
                        int.TryParse(sTempo_Second_Tag, out s1);

                        TimeSpan tempoHour = new TimeSpan(h1, m1, s1);
                        confRelais._tempoRelais = tempoHour;

                        listeRelais.Add(confRelais);
                        // The counter stops the loop at four, so only indices 0 to 3 are written
                        // and any fifth relay line is never read.
                        CARelaisNotOrdered._confRelais[nombreRelais] = confRelais;

                        nombreRelais++;

                        if (nombreRelais == 4) { break; }
                    }
                }

                // Debut Mode M2000 
                ConfModeCentrale modeCentrale = new ConfModeCentrale();

                modeCentrale.ModeEnum = ConfCentrale_Cst.E_ModeM2000.AUTONOME;

                dataToSend.Clear();
                dataReceived.Clear();
                trameToSend.Clear();

                // Serialisation takes the mode from _currConfig._generale, not from the file. In a
                // full restore the general loader runs just before this and replaces
                // _currConfig._generale only on an accepted reply. The sending pass therefore uses
                // the newly sent mode in that case, while the parse pass uses the mode already
                // held.
                dataToSend = CARelaisNotOrdered.ToByte(_currConfig._generale._modeCentrale);

                trameToSend = new List<byte>();
                // The frame is built in both passes; only the transmission depends on flagteste.
                ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_CONFIG_RELAY, dataToSend, trameToSend);
                // add 25/01/2016
                if (flagteste)
                {
                    dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                    // ERREUR
                    if ((dataReceived.ElementAtOrDefault(0) == ProtocolZenvinix_Cst.CMD_NACK)
                        || (dataReceived.Count == 0))
                    {
                        // An empty reply, or one whose first byte is CMD_NACK, gets a warning and
                        // one resend. The second reply is not checked, _currConfig._relais is not
                        // updated, and the abort flag stays clear, so the restore goes on.
                        await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");

                        dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);
                    }
                    else
                    {
                        // The in-memory relay settings change only after the device answered
                        // without a NACK.
                        _currConfig._relais = CARelaisNotOrdered;
                    }
                }

                CARelaisNotOrdered = null;
            }
            catch
            {
                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_ChargerLaBdd, "OK");
                SimpleVwMdl.quitCommandActual = true;
            }
        }

        // 004-01 Envoyer au modem bluetooth les paramètres général d'une centrale
        public async Task ChargerBddToutGeneraleString(string FichierSelect, bool flagteste)
        {
            // General section loader for #GENERALE to #RELAIS. Only the first line with a
            // non-empty first field is used; it fills one ConfGenerale that is sent as a single
            // SET_CONFIG_GENERALE frame. On an accepted reply it becomes _currConfig._generale,
            // which the relay loader reads next.
            CountValue = FicLangue.S_Question39[0];
            if (SimpleVwMdl.quitCommandActual)
            {
                return;
            }

            List<byte> dataToSend = new List<byte>();
            List<byte> dataReceived = new List<byte>();
            List<byte> trameToSend = new List<byte>();

            ConfGenerale confGeneraleNotOrdered = new ConfGenerale();

            try
            {
                // ouvre le fichier et recuperer un tableau
                var service = DependencyService.Get<InterfaceFichierManipulation>();

                string fileContent = service.readUserData(FichierSelect, true);

                int Num1 = fileContent.IndexOf("#GENERALE");
                int Num2 = fileContent.IndexOf("#RELAIS");

                if ((Num1 == -1) || (Num2 == -1))
                {
                    SimpleVwMdl.quitCommandActual = true;
                }

                string userLines = fileContent.Substring(Num1 + "#GENERALE".Length,
                    Num2 - Num1 - "#GENERALE".Length);

                string[] stringSeparators = new string[] { "\n" };
                string[] Lines = userLines.Split(stringSeparators, StringSplitOptions.None);

                if (Lines.Length != 0)
                {
                    int nombreValeur = Lines.Length;

                    //Ajout des données
                    for (int k = 0; k < nombreValeur; k++)
                    {
                        ConfRelais confRelais = new ConfRelais();
                        UserInfo _utilisateurTemp = new UserInfo();

                        string UsTemp = Lines[k];
                        string[] UsSplit = UsTemp.Split(';', '\r');
                        Int32 Num = UsSplit.Count();

                        if (UsSplit[0] == "") { continue; }

                        if (SimpleVwMdl.quitCommandActual) { break; }

                        // Fields: 0 _nom, 1 _addrMacStr, 2 _version, 3 _numUsers, 4 _login_nom, 5
                        // _login_motdepasse, 6 mode. The text fields are stored exactly as read.
                        confGeneraleNotOrdered._nom = UsSplit[0];
                        confGeneraleNotOrdered._addrMacStr = UsSplit[1];
                        // TryParse writes into the fields directly and leaves 0 when the text is
                        // not a number.
                        int.TryParse(UsSplit[2], out confGeneraleNotOrdered._version);
                        int.TryParse(UsSplit[3], out confGeneraleNotOrdered._numUsers);

                        confGeneraleNotOrdered._login_nom = UsSplit[4];
                        confGeneraleNotOrdered._login_motdepasse = UsSplit[5];


                        // Mode "1" maps to MASTER and "2" to SLAVE; any other text, including an
                        // empty field, gives AUTONOME.
                        if (UsSplit[6] == "1")
                        {
                            confGeneraleNotOrdered._modeCentrale.ModeEnum = ConfCentrale_Cst.E_ModeM2000.MASTER;
                        }
                        else if (UsSplit[6] == "2") { confGeneraleNotOrdered._modeCentrale.ModeEnum = ConfCentrale_Cst.E_ModeM2000.SLAVE; }
                        else { confGeneraleNotOrdered._modeCentrale.ModeEnum = ConfCentrale_Cst.E_ModeM2000.AUTONOME; }

                        // Marked as not a first initialisation before it is serialised.
                        confGeneraleNotOrdered._isFirstInitialisation = false;

                        // Stops after the first data line, so any further lines in the section are
                        // ignored.
                        break;
                    }
                }

                // Debut Mode M2000 

                dataToSend.Clear();
                dataReceived.Clear();
                trameToSend.Clear();

                // If the section has no data line, the freshly built ConfGenerale is serialised
                // and sent unchanged.
                dataToSend = confGeneraleNotOrdered.ToByte();

                trameToSend = new List<byte>();
                ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_CONFIG_GENERALE, dataToSend, trameToSend);
                // add 25/01/2016
                if (flagteste)
                {
                    dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                    // ERREUR
                    if ((dataReceived.ElementAtOrDefault(0) == ProtocolZenvinix_Cst.CMD_NACK)
                        || (dataReceived.Count == 0))
                    {
                        // A rejected or empty reply gets one warning and one unchecked resend.
                        // _currConfig._generale is left unchanged, so the relay loader then
                        // serialises with the mode already held, and the abort flag stays clear.
                        await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");

                        dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);
                    }
                    else
                    {
                        // Replacing the general settings here changes the mode that
                        // ChargerBddToutRelayString uses in the same pass.
                        _currConfig._generale = confGeneraleNotOrdered;
                    }
                }

                confGeneraleNotOrdered = null;
            }
            catch
            {
                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_ChargerLaBdd, "OK");
                SimpleVwMdl.quitCommandActual = true;
            }
        }

        // 004-02/03 Envoyer ou charger au modem bluetooth les paramètres des jours speciaux/feries
        public async Task ChargerBddToutJourString(string FichierSelect, Byte typeDonnee, bool flagteste)
        {
            // Day loader for two lists chosen by typeDonnee. A value of 0 reads #JOURSFERIES to
            // #PERIODESFERIEES, sends SET_JOUR_FERIE and fills _currConfig._feriers. Any other
            // value reads #JOURSSPECIAUX to #PERIODESPECIAUX, sends SET_JOUR_SPECIAL and fills
            // _currConfig._speciaux. Each day goes out in its own frame as soon as it is parsed.
            if (typeDonnee == 0)
            {
                CountValue = FicLangue.S_Question39[2];
            }
            else
            {
                CountValue = FicLangue.S_Question39[3];
            }

            if (SimpleVwMdl.quitCommandActual)
            {
                return;
            }

            List<byte> dataToSend = new List<byte>();
            List<byte> dataReceived = new List<byte>();
            List<byte> trameToSend = new List<byte>();

            int k = 0;

            ProgressLoadBar(0.0, 50);
            IsProgressBarVisible = true;

            try
            {
                // ouvre le fichier et recuperer un tableau
                var service = DependencyService.Get<InterfaceFichierManipulation>();

                string fileContent = service.readUserData(FichierSelect, true);

                int Num1 = 0;
                int Num2 = 0;
                string dataFile = "";

                if (typeDonnee == 0)
                {
                    Num1 = fileContent.IndexOf("#JOURSFERIES");
                    Num2 = fileContent.IndexOf("#PERIODESFERIEES");

                    if ((Num1 == -1) || (Num2 == -1))
                    {
                        SimpleVwMdl.quitCommandActual = true;
                    }

                    dataFile = fileContent.Substring(Num1 + "#JOURSFERIES".Length,
                    Num2 - Num1 - "#JOURSFERIES".Length);
                }
                else
                {
                    Num1 = fileContent.IndexOf("#JOURSSPECIAUX");
                    Num2 = fileContent.IndexOf("#PERIODESPECIAUX");

                    if ((Num1 == -1) || (Num2 == -1))
                    {
                        SimpleVwMdl.quitCommandActual = true;
                    }

                    dataFile = fileContent.Substring(Num1 + "#JOURSSPECIAUX".Length,
                    Num2 - Num1 - "#JOURSSPECIAUX".Length);
                }

                string[] stringSeparators = new string[] { "\n" };
                string[] Lines = dataFile.Split(stringSeparators, StringSplitOptions.None);

                ConfJour confJour = null;

                if (Lines.Length != 0)
                {
                    int nombreValeur = Lines.Length;

                    //Ajout des données
                    int nombreJour = 0;

                    for (k = 0; k < Lines.Length; k++)
                    {
                        // The abort flag is checked before each line, so a rejected frame, which
                        // raises the flag below, stops the loop at the next line.
                        if (SimpleVwMdl.quitCommandActual) { break; }

                        ConfRelais confRelais = new ConfRelais();
                        UserInfo _utilisateurTemp = new UserInfo();

                        string UsTemp = Lines[k];
                        string[] UsSplit = UsTemp.Split(';', '\r');

                        Int32 Num = UsSplit.Count();

                        if (UsSplit[0] == "") { continue; }

                        Double Value2 = ((Double)k) / ((Double)Lines.Length);
                        ProgressLoadBar((0.0 + Value2), 50);

                        bool flagFerieOuvert = false;
                        bool flagFerieFerme = false;

                        // Fields: 1 flagFerieOuvert and 2 flagFerieFerme, where only "0" means
                        // false, and 3 the date as dd/mm/yyyy, read at positions 0-1, 3-4 and 6-9.
                        // Field 0 only has to be non-empty.
                        if (UsSplit[1] == "0") { flagFerieOuvert = false; }
                        else { flagFerieOuvert = true; }

                        if (UsSplit[2] == "0") { flagFerieFerme = false; }
                        else { flagFerieFerme = true; }

                        int Day = 0;
                        int Month = 0;
                        int Year = 0;

                        string UsSplit_Day_Tag = UsSplit[3].Substring(0, 2);
                        string UsSplit_Month_Tag = UsSplit[3].Substring(3, 2);
                        string UsSplit_Year_Tag = UsSplit[3].Substring(6, 4);

                        int.TryParse(UsSplit_Day_Tag, out Day);
                        int.TryParse(UsSplit_Month_Tag, out Month);
                        int.TryParse(UsSplit_Year_Tag, out Year);

                        // A date part that fails to parse becomes 0, and the DateTime constructor
                        // throws, as it does for day 31 in a 30-day month. Either case ends in the
                        // catch block, which raises the abort flag.
                        DateTime date1 = new DateTime(Year, Month, Day);

                        confJour = new ConfJour(date1, flagFerieOuvert, flagFerieFerme);


                        dataToSend.Clear();
                        dataReceived.Clear();
                        trameToSend.Clear();

                        // Each day is serialised and framed on its own in both passes; only
                        // sending depends on flagteste.
                        dataToSend = confJour.ToBytes();

                        trameToSend = new List<byte>();

                        if (typeDonnee == 0)
                        {
                            ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_JOUR_FERIE, dataToSend, trameToSend);
                        }
                        else
                        {
                            ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_JOUR_SPECIAL, dataToSend, trameToSend);
                        }
                        // add 25/01/2016
                        if (flagteste)
                        {

                            dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                            // ERREUR
                            if ((dataReceived.ElementAtOrDefault(0) == ProtocolZenvinix_Cst.CMD_NACK)
                                || (dataReceived.Count == 0))
                            {
                                if (typeDonnee == 0)
                                {
                                    await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "CMD_ZENVINIX("
                                        + ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_JOUR_FERIE.ToString()
                                        + ") Check SIGNAL POWER", "OK");
                                }
                                else
                                {
                                    await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "CMD_ZENVINIX("
                                        + ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_JOUR_SPECIAL.ToString()
                                        + ") Check SIGNAL POWER", "OK");
                                }
                                // Unlike the relay and general loaders, a rejected or empty reply
                                // here raises the abort flag without a resend. That ends this loop
                                // and makes every later loader return at entry.
                                SimpleVwMdl.quitCommandActual = true;
                            }
                            else
                            {
                                if (typeDonnee == 0)
                                {
                                    // Accepted days are appended, and entries already in
                                    // _joursList stay. Restoring onto a configuration that already
                                    // holds days adds to it rather than replacing it.
                                    _currConfig._feriers._joursList.Add(confJour);
                                }
                                else
                                {
                                    _currConfig._speciaux._joursList.Add(confJour);
                                }
                            }
                        }

                        // The check comes before the increment and counts only lines that were not
                        // skipped. After the 21st day has been handled, nombreJour is 20 and the
                        // loop stops, so at most 21 days per list are processed.
                        if (nombreJour == 20) { break; }

                        nombreJour++;
                    }
                }

                //finally, free memory
                Lines = null;
                confJour = null;
            }
            catch
            {
                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_ChargerLaBdd, "OK");
                SimpleVwMdl.quitCommandActual = true;
            }
        }

        // 004-04/05 Envoyer ou charger au modem bluetooth les paramètres des periodes horaires
        public async Task ChargerBddToutPeriodeString(string FichierSelect, Byte typeDonnee, bool flagteste)
        {
            // Period loader. typeDonnee 0 reads #PERIODESFERIEES to #JOURSSPECIAUX and sends
            // SET_PERIODE_FERIE. Any other value reads #PERIODESPECIAUX to #GROUPES and sends
            // SET_PERIODE_SPECIAL. All periods are gathered first and sent in a single frame.
            if (typeDonnee == 0)
            {
                CountValue = FicLangue.S_Question39[4];
            }
            else
            {
                CountValue = FicLangue.S_Question39[5];
            }

            if (SimpleVwMdl.quitCommandActual)
            {
                return;
            }

            List<byte> dataToSend = new List<byte>();
            List<byte> dataReceived = new List<byte>();
            List<byte> trameToSend = new List<byte>();

            ProgressLoadBar(0.0, 50);
            IsProgressBarVisible = true;

            try
            {
                // ouvre le fichier et recuperer un tableau
                var service = DependencyService.Get<InterfaceFichierManipulation>();

                string fileContent = service.readUserData(FichierSelect, true);

                int Num1 = 0;
                int Num2 = 0;
                string dataFile = "";

                if (typeDonnee == 0)
                {
                    Num1 = fileContent.IndexOf("#PERIODESFERIEES");
                    Num2 = fileContent.IndexOf("#JOURSSPECIAUX");

                    if ((Num1 == -1) || (Num2 == -1))
                    {
                        SimpleVwMdl.quitCommandActual = true;
                    }

                    dataFile = fileContent.Substring(Num1 + "#PERIODESFERIEES".Length,
                    Num2 - Num1 - "#PERIODESFERIEES".Length);

                }
                else
                {
                    Num1 = fileContent.IndexOf("#PERIODESPECIAUX");
                    Num2 = fileContent.IndexOf("#GROUPES");

                    if ((Num1 == -1) || (Num2 == -1))
                    {
                        SimpleVwMdl.quitCommandActual = true;
                    }

                    dataFile = fileContent.Substring(Num1 + "#PERIODESPECIAUX".Length,
                    Num2 - Num1 - "#PERIODESPECIAUX".Length);

                }


                string[] stringSeparators = new string[] { "\n" };
                string[] Lines = dataFile.Split(stringSeparators, StringSplitOptions.None);

                // Collects the parsed periods. Its list replaces the one in _currConfig when the
                // device accepts the frame.
                ConfJoursPeriodes confPeriodesNotOrdered = new ConfJoursPeriodes();

                if (Lines.Length != 0)
                {
                    int nombreValeur = Lines.Length;

                    //Ajout des données
                    int nombreJour = 0;

                    for (int k = 0; k < Lines.Length; k++)
                    {
                        if (SimpleVwMdl.quitCommandActual) { break; }

                        ConfRelais confRelais = new ConfRelais();
                        UserInfo _utilisateurTemp = new UserInfo();

                        string UsTemp = Lines[k];
                        string[] UsSplit = UsTemp.Split(';', '\r');
                        Int32 Num = UsSplit.Count();

                        if (UsSplit[0] == "") { continue; }

                        bool flagPeriodeOuvert = false;
                        bool flagPeriodeFerme = false;

                        // Fields: 1 flagPeriodeOuvert and 2 flagPeriodeFerme, where only "0" means
                        // false, then 3 start date and 4 end date, both dd/mm/yyyy at fixed
                        // positions. The start date is not compared with the end date.
                        if (UsSplit[1] == "0") { flagPeriodeOuvert = false; }
                        else { flagPeriodeOuvert = true; }

                        if (UsSplit[2] == "0") { flagPeriodeFerme = false; }
                        else { flagPeriodeFerme = true; }

                        int Day = 0;
                        int Month = 0;
                        int Year = 0;

                        string UsSplit_Day_Tag = UsSplit[3].Substring(0, 2);
                        string UsSplit_Month_Tag = UsSplit[3].Substring(3, 2);
                        string UsSplit_Year_Tag = UsSplit[3].Substring(6, 4);

                        int.TryParse(UsSplit_Day_Tag, out Day);
                        int.TryParse(UsSplit_Month_Tag, out Month);
                        int.TryParse(UsSplit_Year_Tag, out Year);

                        // A part that fails to parse becomes 0, or the day may not exist in that
                        // month; either way DateTime throws, and the catch block raises the abort
                        // flag.
                        DateTime dateDebut = new DateTime(Year, Month, Day);

                        UsSplit_Day_Tag = UsSplit[4].Substring(0, 2);
                        UsSplit_Month_Tag = UsSplit[4].Substring(3, 2);
                        UsSplit_Year_Tag = UsSplit[4].Substring(6, 4);

                        int.TryParse(UsSplit_Day_Tag, out Day);
                        int.TryParse(UsSplit_Month_Tag, out Month);
                        int.TryParse(UsSplit_Year_Tag, out Year);

                        DateTime dateFin = new DateTime(Year, Month, Day);

                        ConfPeriode confPeriode = new ConfPeriode(dateDebut, dateFin, flagPeriodeOuvert, flagPeriodeFerme);
                        confPeriodesNotOrdered._periodesList.Add(confPeriode);


                        // The counter grows before the check, so the loop stops after exactly
                        // NB_MAX_PERIODES_FERIER_SPECIAUX periods and ignores any further lines.
                        nombreJour++;

                        if (nombreJour == PlgHoraire_Cst.NB_MAX_PERIODES_FERIER_SPECIAUX) { break; }
                    }

                    // reponse
                    if (confPeriodesNotOrdered._periodesList.Count == PlgHoraire_Cst.NB_MAX_PERIODES_FERIER_SPECIAUX)
                    {
                        // The frame is built and sent only when the section held exactly
                        // NB_MAX_PERIODES_FERIER_SPECIAUX periods. With fewer lines nothing is
                        // sent, nothing is stored and no message is shown.
                        dataToSend.Clear();
                        dataReceived.Clear();
                        trameToSend.Clear();

                        dataToSend = confPeriodesNotOrdered.PeriodesToBytes();

                        trameToSend = new List<byte>();


                        if (typeDonnee == 0)
                        {
                            ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_PERIODE_FERIE, dataToSend, trameToSend);
                        }
                        else
                        {
                            ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_PERIODE_SPECIAL, dataToSend, trameToSend);
                        }
                        // add 25/01/2016
                        if (flagteste)
                        {
                            dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                            // ERREUR
                            if ((dataReceived.ElementAtOrDefault(0) == ProtocolZenvinix_Cst.CMD_NACK)
                                || (dataReceived.Count == 0))
                            {
                                if (typeDonnee == 0)
                                {
                                    await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "CMD_ZENVINIX("
                                        + ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_PERIODE_FERIE.ToString()
                                        + ") Check SIGNAL POWER", "OK");
                                }
                                else
                                {
                                    await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "CMD_ZENVINIX("
                                        + ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_PERIODE_SPECIAL.ToString()
                                        + ") Check SIGNAL POWER", "OK");
                                }
                                // A rejected or empty reply raises the abort flag without a
                                // resend, which stops every later loader.
                                SimpleVwMdl.quitCommandActual = true;
                            }
                            else
                            {
                                if (typeDonnee == 0)
                                {
                                    // The parsed list object itself is stored, replacing the
                                    // previous list rather than adding to it.
                                    _currConfig._feriers._periodesList = confPeriodesNotOrdered._periodesList;
                                }
                                else
                                {
                                    _currConfig._speciaux._periodesList = confPeriodesNotOrdered._periodesList;
                                }
                            }
                        }
                    }
                }

                confPeriodesNotOrdered = null;
            }
            catch
            {
                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_ChargerLaBdd, "OK");
                SimpleVwMdl.quitCommandActual = true;
            }
        }

        // 004-06/07 Envoyer ou charger les paramètres des plages horaires
        public async Task ChargerBddToutPlageHoraireString(string FichierSelect, bool flagteste)
        {
            // Schedule loader for #PLAGESHORAIRES to #JOURSFERIES. Each non-empty line is one
            // PlageHoraire, numbered 1, 2, 3 and so on in line order, and sent in its own
            // SET_PLAGE_HORAIRE frame. When accepted, a copy is stored at
            // _currConfig._plageHorairesList[number - 1]. At most NB_MAX_PLAGE_HORAIRE lines are
            // read.
            double value = 0.0;
            CountValue = FicLangue.S_Question39[6];

            if (SimpleVwMdl.quitCommandActual)
            {
                return;
            }

            List<byte> dataToSend = new List<byte>();
            List<byte> dataReceived = new List<byte>();
            List<byte> trameToSend = new List<byte>();

            ProgressLoadBar(0.0, 50);
            IsProgressBarVisible = true;

            try
            {
                // ouvre le fichier et recuperer un tableau
                var service = DependencyService.Get<InterfaceFichierManipulation>();

                string fileContent = service.readUserData(FichierSelect, true);

                int Num1 = 0;
                int Num2 = 0;
                string dataFile = "";

                Num1 = fileContent.IndexOf("#PLAGESHORAIRES");
                Num2 = fileContent.IndexOf("#JOURSFERIES");

                if ((Num1 == -1) || (Num2 == -1))
                {
                    SimpleVwMdl.quitCommandActual = true;
                }

                dataFile = fileContent.Substring(Num1 + "#PLAGESHORAIRES".Length,
                Num2 - Num1 - "#PLAGESHORAIRES".Length);


                string[] stringSeparators = new string[] { "\n" };
                string[] LinesPlagesHoraire = dataFile.Split(stringSeparators, StringSplitOptions.None);


                MList<MList<TrancheHoraire>> TabListeJoursTranchesHorairesTemp =
                    new MList<MList<TrancheHoraire>>(PlgHoraire_Cst.NB_MAX_JOUR_PLAGE_HORAIRE);

                // One PlageHoraire instance is reused for every line and initialised only once.
                // Each line overwrites its name, flag, number and every day and slot time, and the
                // clone below keeps stored entries from sharing this object.
                PlageHoraire plageHoraireUn = new PlageHoraire();
                plageHoraireUn.initPlageHoraire();

                if (LinesPlagesHoraire.Length != 0)
                {
                    int nombreValeur = LinesPlagesHoraire.Length;
                    int nombrePlages = 0;

                    //Ajout des données
                    for (int k = 0; k < nombreValeur; k++)
                    {
                        if (SimpleVwMdl.quitCommandActual) { break; }

                        // add 26/04/2016
                        string UsTemp = LinesPlagesHoraire[k];

                        string[] UsSplit = UsTemp.Split(';', '\r');
                        Int32 Num = UsSplit.Count();

                        if (UsSplit[0] == "") { continue; }

                        // Field 1 is the name and field 2 the enable flag, where only "0"
                        // disables. Field 0 only has to be non-empty, and its value does not set
                        // the number.
                        plageHoraireUn._nom = UsSplit[1];

                        if (UsSplit[2] == "0") { plageHoraireUn._isEnable = false; }
                        else { plageHoraireUn._isEnable = true; }

                        // The number comes from the count of schedules handled so far, not from
                        // the file, so the third data line always becomes schedule 3.
                        plageHoraireUn._numero = (byte)(nombrePlages + 1);

                        int lienk = 0;
                        int indexCourant = 0;
                        for (int lienj = 0; lienj < PlgHoraire_Cst.NB_MAX_JOUR_PLAGE_HORAIRE; lienj++)
                        {
                            // Each day occupies 17 fields, starting at field 4. Within a day, each
                            // slot takes 4 fields starting 2 after the day start: start hh:mm, end
                            // hh:mm, enable flag and one field that is not read. For day 0 slot 0
                            // that is fields 6, 7 and 8; day 1 starts at 21, so its slot 0 starts
                            // at 23.
                            lienk = 4 + lienj * (4 * 4 + 1);
                            string trucTest = UsSplit[lienk];

                            MList<TrancheHoraire> confTrancheH1 = new MList<TrancheHoraire>();

                            for (int i = 0; i < PlgHoraire_Cst.NB_MAX_TRANCHE_HORAIRE; i++)
                            {
                                int subIndex = 2 + i * 4;
                                indexCourant = lienk + subIndex;

                                if (SimpleVwMdl.quitCommandActual) { break; }

                                int m1 = 0, m2 = 0;
                                // Times are read as hh:mm at positions 0-1 and 3-4, and the
                                // seconds are always 0. A time shorter than five characters throws
                                // in Substring and ends in the catch block.
                                string sTempo_Hour_Tag = UsSplit[indexCourant].Substring(0, 2);
                                string sTempo_Minute_Tag = UsSplit[indexCourant].Substring(3, 2);

                                int.TryParse(sTempo_Hour_Tag, out m1);
                                int.TryParse(sTempo_Minute_Tag, out m2);

                                TimeSpan TSDebut = new TimeSpan(m1, m2, 0);

                                sTempo_Hour_Tag = UsSplit[indexCourant + 1].Substring(0, 2);
                                sTempo_Minute_Tag = UsSplit[indexCourant + 1].Substring(3, 2);

                                int.TryParse(sTempo_Hour_Tag, out m1);
                                int.TryParse(sTempo_Minute_Tag, out m2);

                                TimeSpan TSFin = new TimeSpan(m1, m2, 0);

                                bool flag = true;

                                // Only "0" disables a slot; any other text enables it.
                                if (UsSplit[indexCourant + 2] == "0") { flag = false; }
                                TrancheHoraire trancheHoraireUn = new TrancheHoraire(TSDebut, TSFin, flag);

                                confTrancheH1.Add(trancheHoraireUn);

                                // The slot objects inside _plage are changed in place. ElementAt
                                // expects initPlageHoraire to have created every day and slot the
                                // loops index.
                                plageHoraireUn._plage.ElementAt(lienj).ElementAt(i)._debut = TSDebut;
                                plageHoraireUn._plage.ElementAt(lienj).ElementAt(i)._fin = TSFin;
                                plageHoraireUn._plage.ElementAt(lienj).ElementAt(i)._isEnable = flag;
                            }

                            TabListeJoursTranchesHorairesTemp.Add(confTrancheH1);
                        }

                        if (flagteste)
                        {

                            dataToSend.Clear();
                            dataReceived.Clear();
                            trameToSend.Clear();

                            List<byte> plageHorairesTest = new List<byte>();


                            // The payload is the schedule number byte followed by the serialised
                            // schedule.
                            plageHorairesTest.Add(plageHoraireUn._numero);

                            dataToSend = plageHorairesTest;
                            dataToSend.AddRange(plageHoraireUn.ToByte());

                            trameToSend = new List<byte>();
                            ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_PLAGE_HORAIRE, dataToSend, trameToSend);


                            dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);
                            if ((dataReceived.ElementAtOrDefault(0) == ProtocolZenvinix_Cst.CMD_NACK)
                                || (dataReceived.Count == 0))
                            {
                                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "CMD_ZENVINIX("
                                    + ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_PLAGE_HORAIRE.ToString()
                                    + ") Check SIGNAL POWER", "OK");
                                // A rejected or empty reply raises the abort flag without a
                                // resend, so later lines and loaders stop.
                                SimpleVwMdl.quitCommandActual = true;
                            }
                            else
                            {
                                // Stores the result of FuncStatic.Clone rather than plageHoraireUn
                                // itself, because plageHoraireUn is overwritten by the next line;
                                // storing the shared reference would make every stored entry
                                // follow the last line.
                                PlageHoraire plageTemp = FuncStatic.Clone(plageHoraireUn);
                                PlageHoraire recInd = new PlageHoraire();
                                recInd = plageHoraireUn;
                                // The list index is the schedule number minus one; for example,
                                // schedule 3 goes to index 2.
                                _currConfig._plageHorairesList[(recInd._numero) - 1] = plageTemp;
                            }
                        }
                        nombrePlages++;

                        // Progress is the number of schedules handled divided by
                        // NB_MAX_PLAGE_HORAIRE, and the loop stops once that many have been read.
                        value = ((double)nombrePlages) / PlgHoraire_Cst.NB_MAX_PLAGE_HORAIRE;
                        ProgressLoadBar(value, 50);
                        if (nombrePlages == PlgHoraire_Cst.NB_MAX_PLAGE_HORAIRE) { break; }
                    }
                }

                LinesPlagesHoraire = null;
            }
            catch
            {
                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_ChargerLaBdd, "OK");
                SimpleVwMdl.quitCommandActual = true;
            }
        }

        // 004-08 Envoyer ou charger les paramètres des groups
        public async Task ChargerBddToutGroupString(string FichierSelect, bool flagteste)
        {
            // Group loader for #GROUPES to #FIN. Each non-empty line becomes one ConfGroup, sent
            // in its own SET_GROUPE frame prefixed with its _numGroupMemoire byte. When accepted,
            // it is stored at that index of _currConfig._groups._confGroups.
            double value = 0.0;
            CountValue = FicLangue.S_Question39[7];

            if (SimpleVwMdl.quitCommandActual)
            {
                return;
            }

            List<byte> dataToSend = new List<byte>();
            List<byte> dataReceived = new List<byte>();
            List<byte> trameToSend = new List<byte>();

            ProgressLoadBar(0.0, 50);
            IsProgressBarVisible = true;

            try
            {
                // ouvre le fichier et recuperer un tableau
                var service = DependencyService.Get<InterfaceFichierManipulation>();

                string fileContent = service.readUserData(FichierSelect, true);

                int Num1 = 0;
                int Num2 = 0;
                string dataFile = "";

                Num1 = fileContent.IndexOf("#GROUPES");
                Num2 = fileContent.IndexOf("#FIN");

                if ((Num1 == -1) || (Num2 == -1))
                {
                    SimpleVwMdl.quitCommandActual = true;
                }

                dataFile = fileContent.Substring(Num1 + "#GROUPES".Length,
                Num2 - Num1 - "#GROUPES".Length);

                string[] stringSeparators = new string[] { "\n" };
                string[] LinesGroup = dataFile.Split(stringSeparators, StringSplitOptions.None);

                if (LinesGroup.Length != 0)
                {
                    int nombreValeur = LinesGroup.Length;
                    int nombreGroup = 0;

                    //Ajout des données
                    for (int k = 0; k < nombreValeur; k++)
                    {
                        // A fresh ConfGroup is created for each line, so the two flags set only by
                        // "1" in fields 4 and 5 are not carried over from the previous line.
                        ConfGroup confgroup = new ConfGroup();
                        if (SimpleVwMdl.quitCommandActual) { break; }

                        // add 26/04/2016
                        string UsTemp = LinesGroup[k];

                        string[] UsSplit = UsTemp.Split(';', '\r');
                        Int32 Num = UsSplit.Count();

                        if (UsSplit[0] == "") { continue; }

                        // Fields: 0 enable, where only "0" disables; 1 _nom; 2 identifier type,
                        // with "0" BADGE, "1" EMETTEUR and anything else BADGE_EMETTEUR; 3
                        // _numPlageHoraire; 4 _isPassdroitAntiPassBackTime; 5
                        // _isPassdroitEntreeConditionnelle; 6 _numGroupMemoire; 7 _numGroupRWPlus;
                        // 8-9 _canalRelais; 10-15 _recepteurs. A line needs at least 16 fields.
                        if (UsSplit[0] == "0") { confgroup._isGroupEnable = false; }
                        else { confgroup._isGroupEnable = true; }

                        confgroup._nom = UsSplit[1];

                        if (UsSplit[2] == "0") { confgroup._typeIdentifiant = ConfGroup_Cst.E_TypeIdentifiant.BADGE; }
                        else if (UsSplit[2] == "1") { confgroup._typeIdentifiant = ConfGroup_Cst.E_TypeIdentifiant.EMETTEUR; }
                        else { confgroup._typeIdentifiant = ConfGroup_Cst.E_TypeIdentifiant.BADGE_EMETTEUR; }

                        byte byteNum = 0;

                        // A failed parse leaves 0 in every numeric field of the group.
                        byte.TryParse(UsSplit[3], out byteNum);
                        confgroup._numPlageHoraire = byteNum;

                        if (UsSplit[4] == "1") { confgroup._isPassdroitAntiPassBackTime = true; }
                        if (UsSplit[5] == "1") { confgroup._isPassdroitEntreeConditionnelle = true; }

                        UInt16 Num3 = 0;
                        UInt16.TryParse(UsSplit[6], out Num3);

                        confgroup._numGroupMemoire = Num3;

                        UInt16.TryParse(UsSplit[7], out Num3);
                        confgroup._numGroupRWPlus = Num3;

                        for (byte j = 0; j < 2; j++)
                        {
                            byte.TryParse(UsSplit[8 + j], out byteNum);
                            confgroup._canalRelais[j] = byteNum;
                        }

                        for (byte j = 0; j < 6; j++)
                        {
                            UInt16.TryParse(UsSplit[10 + j], out Num3);
                            confgroup._recepteurs[j] = Num3;
                        }

                        // A group whose _numGroupMemoire is NB_MAX_GROUP or higher is neither sent
                        // nor stored, but it still counts towards the line limit and the progress.
                        if (confgroup._numGroupMemoire < ConfGroup_Cst.NB_MAX_GROUP)
                        {
                            dataToSend.Clear();
                            dataReceived.Clear();
                            trameToSend.Clear();


                            List<byte> dataGroupes = new List<byte>();
                            // The memory number is sent as one byte in front of the serialised
                            // group.
                            dataGroupes.Add((byte)(confgroup._numGroupMemoire));
                            dataToSend = dataGroupes;
                            dataToSend.AddRange(confgroup.ToByte());

                            trameToSend = new List<byte>();
                            ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_GROUPE, dataToSend, trameToSend);
                            // add 25/01/2016
                            if (flagteste)
                            {
                                dataReceived = await _sessionBle.SendZenvinixDataOverBle(trameToSend);

                                // ERREUR
                                if ((dataReceived.ElementAtOrDefault(0) == ProtocolZenvinix_Cst.CMD_NACK)
                                    || (dataReceived.Count == 0))
                                {
                                    await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "CMD_ZENVINIX("
                                        + ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_GROUPE.ToString()
                                        + ") Check SIGNAL POWER", "OK");

                                    SimpleVwMdl.quitCommandActual = true;
                                }
                                else
                                {
                                    ConfGroup confgroup2 = new ConfGroup();
                                    confgroup2 = confgroup;

                                    //add 25/02/2016
                                    while (_currConfig._groups._confGroups.Count <= confgroup2._numGroupMemoire)
                                    {
                                        // Pads the list with default groups until the index
                                        // exists. With 2 entries and number 5, four entries are
                                        // added (indices 2 to 5) before index 5 is replaced.
                                        _currConfig._groups._confGroups.Add(new ConfGroup());
                                    }
                                    _currConfig._groups._confGroups[confgroup2._numGroupMemoire] = confgroup2;

                                }

                            }
                        }

                        nombreGroup++;


                        // Progress divides by 32.0 rather than by NB_MAX_GROUP; with 8 groups
                        // counted it shows 0.25.
                        value = (nombreGroup) / 32.0;
                        ProgressLoadBar(value, 50);
                        // Stops once NB_MAX_GROUP lines have been counted, whether or not each
                        // group was sent.
                        if (nombreGroup == ConfGroup_Cst.NB_MAX_GROUP) { break; }
                    }
                }

                LinesGroup = null;
            }
            catch
            {
                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_ChargerLaBdd, "OK");
                SimpleVwMdl.quitCommandActual = true;
            }
        }

        // 004 Charger un fichier de restauration complet : verification puis envoi
        public async Task ChargerBddToutString(string FichierSelect)
        {
            // Full restore. After confirmation it runs the section loaders twice on the same file:
            // first with the flag false to parse and validate every section, then with it true to
            // send them. A missing marker or an exception in the parse pass raises the abort flag,
            // and the sending pass never starts.
            isButtonCancelVisible = true;
            isListFichierRestoreVisible2 = false;

            // Guarded by the shared busy flag like the users-only restore; the else branch only
            // offers to abort the running command.
            if (!SimpleVwMdl.isCommandBusy)
            {
                SimpleVwMdl.isCommandBusy = true;
                // Clears any earlier abort so that the parse pass can run.
                SimpleVwMdl.quitCommandActual = false;

                // Question utilisateur 
                var answer = await App.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question00 + FicLangue.S_Question15 + "?", FicLangue.S_OUI, FicLangue.S_NON);

                if (answer)
                {
                    // premier passage : analyse du fichier sans envoi
                    // second passage : envoi au modem bluetooth
                    for (int passage = 0; passage < 2; passage++)
                    {
                        bool FlagCharger = (passage == 1);

                        // This check guards only the sending pass; the parse pass always starts
                        // because the flag was just cleared. Each loader also checks the flag on
                        // entry, so a failure partway through a pass makes the remaining loaders
                        // of that pass return at once.
                        if (FlagCharger && SimpleVwMdl.quitCommandActual)
                        {
                            break;
                        }

                        // Each pass shows its own status text, and the delay keeps it visible.
                        CountValue = FlagCharger ? FicLangue.S_Question63 : FicLangue.S_Question62;
                        await Task.Delay(1500);

                        // Call order matters: the general settings go before the relays because
                        // the relay frame is built from _currConfig._generale._modeCentrale, which
                        // the general loader updates on an accepted reply. Type 0 selects the
                        // holiday data and type 1 the special-day data, for both days and periods.
                        await ChargerBddToutGeneraleString(FichierSelect, FlagCharger);
                        await ChargerBddToutRelayString(FichierSelect, FlagCharger);
                        await ChargerBddToutJourString(FichierSelect, 0, FlagCharger);
                        await ChargerBddToutJourString(FichierSelect, 1, FlagCharger);
                        await ChargerBddToutPeriodeString(FichierSelect, 0, FlagCharger);
                        await ChargerBddToutPeriodeString(FichierSelect, 1, FlagCharger);
                        await ChargerBddToutPlageHoraireString(FichierSelect, FlagCharger);
                        await ChargerBddToutGroupString(FichierSelect, FlagCharger);
                        await ChargerBddToutUserString(FichierSelect, FlagCharger);
                    }

                    // The success message appears only if no step raised the abort flag. Rejected
                    // general or relay frames and user validation errors do not raise it, so those
                    // runs still end with this message.
                    if (!SimpleVwMdl.quitCommandActual)
                    {
                        await App.Current.MainPage.DisplayAlert(FicLangue.S_Question06, FicLangue.S_Question15, "OK");
                    }
                }

                // Releases the busy flag and hides the bar whether or not the user confirmed.
                SimpleVwMdl.isCommandBusy = false;
                IsProgressBarVisible = false;
            }
            else
            {
                // Reached when a command already holds the busy flag. Agreeing raises the abort
                // flag, which the running loaders check on entry and inside their loops.
                var answer2 = await App.Current.MainPage.DisplayAlert("Question:", FicLangue.S_Question14, FicLangue.S_OUI, FicLangue.S_NON);
                if (answer2)
                {
                    SimpleVwMdl.quitCommandActual = true;
                }
            }

            // Yields once, then closes the modal page in both branches without awaiting the pop.
            await Task.Delay(1);
            FermerEcranT();
        }
    }
}
