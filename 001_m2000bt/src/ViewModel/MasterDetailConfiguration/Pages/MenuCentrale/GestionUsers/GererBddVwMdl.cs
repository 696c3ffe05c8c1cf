/*
 * Exports the controller's user table, or its whole configuration, over BLE to a text file, and
 * opens a list page in one of two modes. Each bound command runs one async method behind the
 * shared static flags isCommandBusy and quitCommandActual on SimpleVwMdl, so only one command runs
 * at a time and a second tap can ask the running one to stop. Both exports first read the general
 * configuration to learn the user count, then request users one index at a time and append one
 * semicolon-separated line per user. The full backup then appends sections built from the
 * in-memory _currConfig, each under a '#' header line. Progress goes out as MessagingCenter
 * messages, and the form subscriptions made in the constructor stay active until CleanUp is
 * called.
 */
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;

using m2000bt.View;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Interface;


using m2000bt.ViewModel.FormulaireView;
using m2000bt.Model.ObjetModifie;
using m2000bt.Model.Data;
using ConfPlagesHoraires = m2000bt.Model.Data.ConfPlagesHoraires;

using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;



namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    /// <summary>
    /// _navigation, _sessionBle and _currConfig are not declared in this non-partial class, so they
    /// come from BaseConfCentralVwMdl; the save methods overwrite _currConfig._generale with what
    /// the controller returns.
    /// </summary>
    public class GererBddVwMdl : m2000bt.ViewModel._Base.BaseConfCentralVwMdl
    {
        /// <summary>
        /// Set to true by GererBddUserList and to false by GererBddTotList just before the list
        /// page opens, then broadcast with "FlagUserSave" so the page knows which mode it was
        /// opened in.
        /// </summary>
        public bool FlagUserOnly = false;
        private bool _isAddButtonEnable { get; set; }
        public bool IsAddButtonEnable { get { return _isAddButtonEnable; } set { _isAddButtonEnable = value; RaisePropertyChanged("IsAddButtonEnable"); } }
        /// <summary>
        /// Holds the last UserInfo pushed by the form through "FormCentralUserDataRESULT"; this
        /// class only writes it.
        /// </summary>
        public UserInfo _utilisateurFormulaire;
        
        public string _countValue;
        
        /// <summary>
        /// Status text shown during an export, such as "RX: 3/120 Retry: 1"; both save methods set
        /// it to a single space when they finish.
        /// </summary>
        public string CountValue{get{return _countValue;}set{_countValue = value;RaisePropertyChanged("CountValue");}}

        
        /// <summary>
        /// Wraps tempo in a ProgressValueText and broadcasts it under "progresstext"; nothing in
        /// this class calls it.
        /// </summary>
        public void ProgressTextSave(UInt32 tempo)
        {
            ProgressValueText _lvalue = new ProgressValueText();
            _lvalue.setValue(tempo);

            Xamarin.Forms.MessagingCenter.Send(_lvalue, "progresstext");
        }
        #region "Progress Bar Manager"
        private bool _isProgressBarVisible { get; set; }
        /// <summary>
        /// Notifies only on a real change, so repeated hide or show calls from the save methods do
        /// not trigger redundant UI updates.
        /// </summary>
        public bool IsProgressBarVisible { get { return _isProgressBarVisible; } set { 
            if( _isProgressBarVisible != value)
            { 
                _isProgressBarVisible = value; RaisePropertyChanged("IsProgressBarVisible");
            } } }
        #endregion        
        #region "List FIcher Restore Manager"
        private string[] _ListFichierRestore { get; set; }
        public string[] ListFichierRestore { get { return _ListFichierRestore; } set { _ListFichierRestore = value; RaisePropertyChanged("ListFichierRestore"); } }         
        private bool _isListFichierRestoreVisible { get; set; }
        public bool isListFichierRestoreVisible { get { return _isListFichierRestoreVisible; } set { if (_isListFichierRestoreVisible != value) { _isListFichierRestoreVisible = value; RaisePropertyChanged("isListFichierRestoreVisible"); } } }
        private UInt16 _nombreUserToInsert { get; set; }
        /// <summary>
        /// Clamps to the range 1..2000: 0 is stored as 1 and 2500 as 2000. A change notification is
        /// raised even when the value equals the current one and nothing is stored.
        /// </summary>
        public UInt16 NombreUserToInsert { get { return _nombreUserToInsert; } set 
            { 
            if(value != _nombreUserToInsert)
            {
                if(value < 1) { _nombreUserToInsert = 1; }
                else if(value > 2000) { _nombreUserToInsert = 2000; } else { _nombreUserToInsert = value; }
            }  
                RaisePropertyChanged("NombreUserToInsert");
            } }
        
        #endregion
        /// <summary>
        /// Each button command wraps one async method. The two subscriptions keep a reference to
        /// this instance until CleanUp removes them.
        /// </summary>
        public GererBddVwMdl(INavigation nav)
        {
            // Instantiate Command
            _navigation = nav;
            // The backing field starts at 0, so this assignment passes the inequality test and
            // stores 1.
            NombreUserToInsert = 1;


            SaveBddCommand = new Command(async () => await SauvegarderBddUser());
            
            SaveBddCommandT = new Command(async () => await SauvegarderBddUserT());
            

            GererBddUserListCommand = new Command(async () => await GererBddUserList());
            GererBddTotListCommand = new Command(async () => await GererBddTotList());

            // Keeps the latest user built by the form; it arrives whenever the form publishes its
            // result.
            MessagingCenter.Subscribe<FormCentralUserVwMdl,UserInfo>(this, "FormCentralUserDataRESULT", (sender,arg) =>
            {
                _utilisateurFormulaire = arg;

            });
            // The form reports whether its current input is valid, and that drives whether the add
            // button is enabled.
            MessagingCenter.Subscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidButtonCMD", (sender, arg) =>
            {
                IsAddButtonEnable = arg;

            });
            // Sent with object as the sender type, so only subscribers registered for <object,
            // bool> on this message receive it; it switches the form to enabled.
            MessagingCenter.Send<object, bool>(this, "FormCentralUserEnableStatusCMD", true);

        }
        /// <summary>
        /// In the save loops, value is lint / ValMaxlint, which goes from 0 up to just under 1. The
        /// value 1 is sent only once, before the bar is shown, and is then reset to 0.
        /// </summary>
        public void ProgressLoadBar(double value,UInt32 tempo)
        {
            ProgressValue _lvalue= new ProgressValue();
            _lvalue.setValue(value, tempo);

            Xamarin.Forms.MessagingCenter.Send(_lvalue, "progressbar");
        }
        
        #region "Cleanup"
        /// <summary>
        /// Removes both subscriptions made in the constructor; until this runs, form messages keep
        /// updating this instance.
        /// </summary>
        public void CleanUp()
        {

            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, UserInfo>(this, "FormCentralUserDataRESULT");
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidButtonCMD");

        }
        #endregion

        #region "Commandes Bouton"
        public ICommand SaveBddCommand { get; private set; }
        /// <summary>
        /// Confirms the file name with the user, reads the general configuration to get the user
        /// count, then fetches users by index and appends each as a line. It ends by classifying
        /// the result from the last index reached and the cancel flag.
        /// </summary>
        public async Task SauvegarderBddUser()
        {
            UInt32 lint = 0;
            UInt32 retryInt = 0;
            List<Byte> monBuffer;
            // The default of 2000 is replaced by the controller's count; if the configuration read
            // throws, control jumps to the catch before the loop starts.
            int ValMaxlint = 2000;
            UserInfo userTmp = new UserInfo();
            Double value = 0.5;
            // When another command is running, the else branch only asks whether to stop it; a yes
            // sets quitCommandActual, which the running loop checks after each user it writes.
            if (!_Base.SimpleVwMdl.isCommandBusy)
            {
                _Base.SimpleVwMdl.isCommandBusy = true;
                // Cleared here so that a stop request left over from an earlier command does not
                // end this export at once.
                _Base.SimpleVwMdl.quitCommandActual = false;

                // The file name uses underscores instead of slashes and colons in the timestamp,
                // with a space between the date and the time.
                string nom_fichier_str = "USERS_" + _currConfig._generale._nom + "_" + DateTime.Now.ToString("yyyy_MM_dd HH_mm_ss") + ".txt";
                bool answer = await App.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question00 + FicLangue.S_Question05 + " \n" + nom_fichier_str + " ?", FicLangue.S_OUI, FicLangue.S_NON);
                if (answer)
                {
                    // The bar is set full and shown while the configuration is read, then reset to
                    // 0 once the count is known.
                    ProgressLoadBar(1, 50);
                    IsProgressBarVisible = true;
                    try
                    {
                        CountValue = FicLangue.S_Question19 + "?";
                        // This first exchange refreshes the shared _currConfig._generale;
                        // _numUsers then becomes the loop bound.
                        monBuffer = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigGenerale());
                        _currConfig._generale.FromByte(monBuffer);
                        ValMaxlint = _currConfig._generale._numUsers;

                        ProgressLoadBar(0, 50);

                        // Erases any file with this name before writing, so every later
                        // saveUserData call appends to a fresh file that starts with the
                        // S_Question86 header line.
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserDataEraseFilename(nom_fichier_str, true);
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData(FicLangue.S_Question86, nom_fichier_str, true);

                        for (lint = 0; lint < ValMaxlint; lint++)
                        {
                            // For example, lint = 3 with 120 users gives 0.025.
                            value = ((double)lint) / ((double)ValMaxlint);
                            ProgressLoadBar(value, 50);
                            // Displays a one-based index; retryInt is never reset, so it counts
                            // retries across all users in this run.
                            CountValue = "RX: " + (lint + 1).ToString() + "/" + ValMaxlint.ToString() + " Retry: " + retryInt.ToString() + "";

                            List<byte> dataTXtmp = ProtocolZenvinix.SearchUsersByIdx(lint);
                            monBuffer = (await _sessionBle.SendZenvinixDataOverBle(dataTXtmp));
                            // A reply of 0 or 1 byte counts as a failure. Up to three resends
                            // follow, and each one first waits for the user to close an alert.
                            if (monBuffer.Count <= 1)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");
                                monBuffer = (await _sessionBle.SendZenvinixDataOverBle(dataTXtmp));
                                retryInt++;
                            }
                            if (monBuffer.Count <= 1)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");
                                monBuffer = await _sessionBle.SendZenvinixDataOverBle(dataTXtmp);
                                retryInt++;
                            }
                            if (monBuffer.Count <= 1)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");
                                monBuffer = await _sessionBle.SendZenvinixDataOverBle(dataTXtmp);
                                retryInt++;
                                // After the third failed resend the cancel flag is set, so the
                                // result check reports an interrupted export rather than success.
                                if (monBuffer.Count <= 1) { _Base.SimpleVwMdl.quitCommandActual = true; }

                            }
                            // Breaking leaves lint at the failing index, so a failure on the very
                            // first user leaves lint at 0.
                            if (monBuffer.Count <= 1) 
                            {
                                // je n'ai pas été capable de faire la com
                                break; //break while
                            }
                            // Drops the leading acknowledgement byte so that FromBytes starts at
                            // the user record.
                            monBuffer.RemoveAt(0); //enleve le ACK

                            // The same userTmp is reused for every index, and FromBytes overwrites
                            // its fields each time.
                            userTmp.FromBytes(monBuffer);
                            monBuffer.Clear();
                            // The invariant culture keeps the validity date as dd/MM/yyyy whatever
                            // the device locale is.
                            string validiteStr = userTmp._finValidite.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            // Field order: nom; prenom; id; etatSynchro; rollingCode; recyclant;
                            // codeCopie; group; validity; permanent as 1 or 0. Changing this order
                            // changes the file layout.
                            String sauvUserStr = userTmp._nom + ";" + userTmp._prenom + ";" + userTmp._numeroId.ToString() + ";" + userTmp._etatSynchro.ToString() + ";" + userTmp._rollingCode.ToString() + ";" + userTmp._recyclant.ToString() + ";" + userTmp._codeCopie.ToString() + ";" + userTmp._numGroup.ToString() + ";" + validiteStr + ";" + (userTmp._isPermanent ? "1" : "0");

                            DependencyService.Get<InterfaceFichierManipulation>().saveUserData(sauvUserStr, nom_fichier_str, true);

                            // The check comes after the line is written, so the user being
                            // processed is still saved before the loop stops.
                            if (_Base.SimpleVwMdl.quitCommandActual == true)
                            {
                                break;//brek While
                            }

                        }//while

                        //Teste si Centrale HS
                        if (lint == 00)
                        {

                            // lint is 0 either because the controller reports zero users or
                            // because the first request failed; only the zero-count case gets the
                            // "= 0" message.
                            if(ValMaxlint == 0)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question19 + " = 0", "OK");
                            }
                            else {

                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_SauvegarderLaBdd, "OK");
                            }
                        } else if (_Base.SimpleVwMdl.quitCommandActual == true)
                        {

                            // Reached after a stop request or after three failed resends on a
                            // later index; the file keeps every line written so far.
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question14, "OK");

                        }
                        else
                        {

                            // The loop ran through the full count, so the file holds one line per
                            // user.
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question06, FicLangue.S_SauvegarderLaBdd, "OK");
                        }
                    }

                    catch
                    {
                        // Any exception from BLE, parsing or file writes lands here; lines already
                        // appended stay in the file.
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_SauvegarderLaBdd, "OK");
                    }
                }
                // Runs whether or not the user confirmed, so the bar is hidden and the busy flag
                // is released on every path through this branch.
                IsProgressBarVisible = false;
                _Base.SimpleVwMdl.isCommandBusy = false;

            }
            else
            {
                // Asks whether to stop the command that is already running instead of starting a
                // second one.
                bool answer = await App.Current.MainPage.DisplayAlert("Question:", FicLangue.S_Question14, FicLangue.S_OUI, FicLangue.S_NON);
                if (answer)
                {
                    _Base.SimpleVwMdl.quitCommandActual = true;
                }
            }
            // Cleared on both branches, including when this call only requested a stop.
            CountValue = " ";
            await Task.Delay(1);

        }
        public ICommand SaveBddCommandT { get; private set; }
        /// <summary>
        /// Performs the same user export as SauvegarderBddUser and then appends the rest of the
        /// configuration from _currConfig, each section under its own '#' header and the file
        /// closed with "#FIN".
        /// </summary>
        public async Task SauvegarderBddUserT()
        {
            UInt32 lint = 0;
            List<Byte> monBuffer;
            Int32 s;
            UInt32 retryInt = 0;
            Int32 x;
            int ValMaxlint = 2000;
            UserInfo userTmp = new UserInfo();
            Double value = 0.5;
            if (!_Base.SimpleVwMdl.isCommandBusy)
            {
                _Base.SimpleVwMdl.isCommandBusy = true;
                _Base.SimpleVwMdl.quitCommandActual = false;

                // The BACKUP_ prefix separates full backups from the users-only files built with
                // the same timestamp pattern.
                string nom_fichier_str = "BACKUP_" + _currConfig._generale._nom + "_" + DateTime.Now.ToString("yyyy_MM_dd HH_mm_ss") + ".txt";
                bool answer = await App.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question00 + FicLangue.S_Question78 + " \n" + nom_fichier_str + " ?", FicLangue.S_OUI, FicLangue.S_NON);
                if (answer)
                {
                    ProgressLoadBar(1, 50);
                    IsProgressBarVisible = true;
                    try
                    {
                        // Here the file is erased and the "#UTILISATEURS" header written before
                        // the configuration read, so a failed read still leaves a file containing
                        // that header.
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserDataEraseFilename(nom_fichier_str, true);
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData("#UTILISATEURS", nom_fichier_str, true);

                        CountValue = FicLangue.S_Question19 + "?";
                        // Only the general section is refreshed from the controller; the relay,
                        // schedule, holiday and group sections below are written from what
                        // _currConfig already holds.
                        monBuffer = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getConfigGenerale());
                        _currConfig._generale.FromByte(monBuffer);
                        ValMaxlint = _currConfig._generale._numUsers;

                        ProgressLoadBar(0, 50);

			            for (lint = 0; lint < ValMaxlint; lint++)
                        {
                            value = ((double)lint) / ((double)ValMaxlint);
                            ProgressLoadBar(value, 50);
                            CountValue = "RX: " + (lint + 1).ToString() + "/" + ValMaxlint.ToString() + " Retry: " + retryInt.ToString() + "";

                            List<byte> dataTXtmp = ProtocolZenvinix.SearchUsersByIdx(lint);
                            monBuffer = (await _sessionBle.SendZenvinixDataOverBle(dataTXtmp));
                            // Same retry rule as in the users-only export: a reply of 0 or 1 byte
                            // triggers up to three resends, each after an alert, then the stop
                            // flag is set.
                            if (monBuffer.Count <= 1)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");
                                monBuffer = (await _sessionBle.SendZenvinixDataOverBle(dataTXtmp));
                                retryInt++;
                            }
                            if (monBuffer.Count <= 1)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");
                                monBuffer = (await _sessionBle.SendZenvinixDataOverBle(dataTXtmp));
                                retryInt++;
                            }
                            if (monBuffer.Count <= 1)
                            {
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Check SIGNAL POWER", "OK");
                                monBuffer = (await _sessionBle.SendZenvinixDataOverBle(dataTXtmp));
                                retryInt++;
                                if (monBuffer.Count <= 1) { _Base.SimpleVwMdl.quitCommandActual = true; }

                            }
                            if (monBuffer.Count <= 1)
                            {
                                // je n'ai pas été capable de faire la com
                                break; //break while
                            }
                            // Drops the leading acknowledgement byte before parsing the user
                            // record.
                            monBuffer.RemoveAt(0); //enleve le ACK

                            userTmp.FromBytes(monBuffer);
                            monBuffer.Clear();
                            string validiteStr = userTmp._finValidite.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            String sauvUserStr = userTmp._nom + ";" + userTmp._prenom + ";" + userTmp._numeroId.ToString() + ";" + userTmp._etatSynchro.ToString() + ";" + userTmp._rollingCode.ToString() + ";" + userTmp._recyclant.ToString() + ";" + userTmp._codeCopie.ToString() + ";" + userTmp._numGroup.ToString() + ";" + validiteStr + ";" + (userTmp._isPermanent ? "1" : "0");

                            DependencyService.Get<InterfaceFichierManipulation>().saveUserData(sauvUserStr, nom_fichier_str, true);

                            // After a stop or a failed exchange the loop ends, but the
                            // configuration sections below are still written.
                            if (_Base.SimpleVwMdl.quitCommandActual == true)
                            {
                                break;//break While
                            }

                        }//while

                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData("#GENERALE", nom_fichier_str, true);
                        // General line: nom; MAC text; version; numUsers; login name; login
                        // password; mode as an integer.
                        String sauvGeneraleStr = _currConfig._generale._nom + ";" + _currConfig._generale._addrMacStr + ";" + _currConfig._generale._version.ToString() + ";" + _currConfig._generale._numUsers.ToString() + ";" + _currConfig._generale._login_nom + ";" + _currConfig._generale._login_motdepasse + ";" + ((int)_currConfig._generale._modeCentrale.ModeEnum).ToString();
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData(sauvGeneraleStr, nom_fichier_str, true);

                        //RELAIS
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData("#RELAIS", nom_fichier_str, true);
                        // One line per relay: conditional input, enabled, mode byte, normal
                        // schedule number, forced-opening schedule number, relay delay. Each line
                        // ends with a trailing semicolon.
                        Int32 nombreRelais = _currConfig._relais._confRelais.Count;
                        byte relayCpt;
                        // relayCpt is a byte and is compared with an Int32 count.
                        for (relayCpt = 0; relayCpt < nombreRelais; relayCpt++)
                        {
                            String sauvRelaiStr = ((_currConfig._relais._confRelais[relayCpt]._isConditionnalInputEnable ? "1" : "0").ToString()) + ";" +
                                                  ((_currConfig._relais._confRelais[relayCpt]._isRelaiEnable ? "1" : "0").ToString()) + ";" +
                                                  ((byte)_currConfig._relais._confRelais[relayCpt].ModeEnum).ToString() + ";" +
                                                  _currConfig._relais._confRelais[relayCpt]._numPlgHorGestionNormale.ToString() + ";" +
                                                  _currConfig._relais._confRelais[relayCpt]._numPlgHorOuvertureForcee.ToString() + ";" +
                                                  _currConfig._relais._confRelais[relayCpt]._tempoRelais.ToString() + ";";

                            DependencyService.Get<InterfaceFichierManipulation>().saveUserData(sauvRelaiStr, nom_fichier_str, true);
                        }

                        //Plages horaire 
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData("#PLAGESHORAIRES", nom_fichier_str, true);
                        // One line per time-range plan, holding every day and every slot up to the
                        // fixed maximums.
                        s = _currConfig._plageHorairesList.Count;
                        for (x = 0; x < s; x++)
                        {
                            // The freshly built list is replaced on the next line by the plan's
                            // own _plage, which is what the loops read.
                            MList<MList<ConfPlagesHoraires.TrancheHoraire>> _plage = new MList<MList<ConfPlagesHoraires.TrancheHoraire>>(Model.Constantes.PlgHoraire_Cst.NB_MAX_JOUR_PLAGE_HORAIRE);
                            _plage = _currConfig._plageHorairesList[x]._plage;
                            String liste_tranches_str = "";

                            // Each day adds " Jn;" followed by one " Tm;debut;fin;enable;" group
                            // per slot; for example, day 0, slot 0 gives " J0; T0;debut;fin;1;".
                            for (byte conJour = 0; conJour < Model.Constantes.PlgHoraire_Cst.NB_MAX_JOUR_PLAGE_HORAIRE; conJour++)
                            {
                                liste_tranches_str = liste_tranches_str + " J" + conJour.ToString() + ";";
                                MList<ConfPlagesHoraires.TrancheHoraire> tmpList = _plage.ElementAt(conJour);

                                for (int conTranche = 0; conTranche < Model.Constantes.PlgHoraire_Cst.NB_MAX_TRANCHE_HORAIRE; conTranche++)
                                {
                                    // ElementAt throws if a day holds fewer than
                                    // NB_MAX_TRANCHE_HORAIRE slots, which ends in the catch below.
                                    ConfPlagesHoraires.TrancheHoraire tmpTran = tmpList.ElementAt(conTranche);
                                    String datatmp = " T" + conTranche.ToString() + ";" + tmpTran._debut.ToString() + ";" + tmpTran._fin.ToString() + ";" + (tmpTran._isEnable ? "1" : "0") + ";";
                                    liste_tranches_str += datatmp;
                                }
                            }//for J

                            //After add liste tranche
                            String sauvPlages = x.ToString() + ";" + _currConfig._plageHorairesList[x]._nom + ";" + (_currConfig._plageHorairesList[x]._isEnable ? "1" : "0") + ";" + _currConfig._plageHorairesList[x]._numero.ToString() + ";" + liste_tranches_str;
                            // Line layout: plan index; nom; enabled; numero; then the per-day slot
                            // text built above.
                            DependencyService.Get<InterfaceFichierManipulation>().saveUserData(sauvPlages, nom_fichier_str, true);
                        }

                        //Jour Feries

                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData("#JOURSFERIES", nom_fichier_str, true);
                        // Public-holiday lines: index; enabled; permanent; date as dd/MM/yyyy.
                        Int32 jfLenCount = _currConfig._feriers._joursList.Count;
                        for (x = 0; x < jfLenCount; x++)
                        {
                            ConfPlagesHoraires.ConfJour jrtmp = _currConfig._feriers._joursList.ElementAt(x);
                            String sauvJrFerierStr = x.ToString() + ";" +
                                                    (jrtmp._enable ? "1" : "0").ToString() + ";" +
                                                    (jrtmp._permanent ? "1" : "0").ToString() + ";" +
                                                    jrtmp._jour.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                            DependencyService.Get<InterfaceFichierManipulation>().saveUserData(sauvJrFerierStr, nom_fichier_str, true);
                        }

                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData("#PERIODESFERIEES", nom_fichier_str, true);
                        // Iterates a fixed NB_MAX_PERIODES_FERIER_SPECIAUX entries rather than the
                        // list Count; ElementAt throws on a shorter list, and the catch handles
                        // it.
                        for (byte pfCpt = 0; pfCpt < Model.Constantes.PlgHoraire_Cst.NB_MAX_PERIODES_FERIER_SPECIAUX; pfCpt++)
                        {
                            ConfPlagesHoraires.ConfPeriode tmpPeriode = _currConfig._feriers._periodesList.ElementAt(pfCpt);
                            // Period line: index; enabled; permanent; start date; end date, with
                            // both dates in the invariant dd/MM/yyyy form.
                            String sauvPeriodeFerieStr = pfCpt.ToString() + ";" +
                                                         (tmpPeriode._enable ? "1" : "0").ToString() + ";" +
                                                         (tmpPeriode._permanent ? "1" : "0").ToString() + ";" +
                                                         tmpPeriode._jourDebut.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ";" +
                                                         tmpPeriode._jourFin.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                            DependencyService.Get<InterfaceFichierManipulation>().saveUserData(sauvPeriodeFerieStr, nom_fichier_str, true);
                        }

                        //JOURS SPECIAUX
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData("#JOURSSPECIAUX", nom_fichier_str, true);
                        // Special-day lines use the same layout as public holidays: index;
                        // enabled; permanent; date.
                        Int32 jsLenCount = _currConfig._speciaux._joursList.Count;
                        for (x = 0; x < jsLenCount; x++)
                        {
                            ConfPlagesHoraires.ConfJour jrtmp = _currConfig._speciaux._joursList.ElementAt(x);
                            String sauvJrSpecStr = x.ToString() + ";" +
                                                    (jrtmp._enable ? "1" : "0").ToString() + ";" +
                                                    (jrtmp._permanent ? "1" : "0").ToString() + ";" +
                                                    jrtmp._jour.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                            DependencyService.Get<InterfaceFichierManipulation>().saveUserData(sauvJrSpecStr, nom_fichier_str, true);
                        }

                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData("#PERIODESPECIAUX", nom_fichier_str, true);
                        // Special periods also use the fixed maximum count and the same five-field
                        // layout as the public-holiday periods.
                        for (byte psCpt = 0; psCpt < Model.Constantes.PlgHoraire_Cst.NB_MAX_PERIODES_FERIER_SPECIAUX; psCpt++)
                        {
                            ConfPlagesHoraires.ConfPeriode tmpPeriode = _currConfig._speciaux._periodesList.ElementAt(psCpt);
                            String sauvPeriodeSpecStr = psCpt.ToString() + ";" +
                                                         (tmpPeriode._enable ? "1" : "0").ToString() + ";" +
                                                         (tmpPeriode._permanent ? "1" : "0").ToString() + ";" +
                                                         tmpPeriode._jourDebut.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ";" +
                                                         tmpPeriode._jourFin.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                            DependencyService.Get<InterfaceFichierManipulation>().saveUserData(sauvPeriodeSpecStr, nom_fichier_str, true);
                        }
                        //GROUPES
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData("#GROUPES", nom_fichier_str, true);
                        // One line per group, with exactly two relay channel entries and six
                        // receiver entries read by fixed index after the group's settings.
                        Int32 grCount = _currConfig._groups._confGroups.Count;
                        for (x = 0; x < grCount; x++)
                        {
                            String canalStr = "";
                            for (byte gCpt = 0; gCpt < 2; gCpt++)
                            {
                                canalStr += _currConfig._groups._confGroups[x]._canalRelais[gCpt].ToString() + ";";
                            }
                            String recStr = "";
                            for (byte gCpt = 0; gCpt < 6; gCpt++)
                            {
                                recStr += _currConfig._groups._confGroups[x]._recepteurs[gCpt].ToString() + ";";
                            }
                            // Group line: enabled; nom; identifier type as an integer; schedule
                            // number; anti-passback right; conditional entry right; memory group
                            // number; RWPlus group number; the two channels; the six receivers.
                            String confGrStr = (_currConfig._groups._confGroups[x]._isGroupEnable ? "1" : "0") + ";" +
                                                _currConfig._groups._confGroups[x]._nom + ";" +
                                               ((int)_currConfig._groups._confGroups[x]._typeIdentifiant).ToString() + ";" +
                                                _currConfig._groups._confGroups[x]._numPlageHoraire.ToString() + ";" +
                                                (_currConfig._groups._confGroups[x]._isPassdroitAntiPassBackTime ? "1" : "0") + ";" +
                                                (_currConfig._groups._confGroups[x]._isPassdroitEntreeConditionnelle ? "1" : "0") + ";" +
                                                 _currConfig._groups._confGroups[x]._numGroupMemoire.ToString() + ";" +
                                                 _currConfig._groups._confGroups[x]._numGroupRWPlus.ToString() + ";" +
                                                 canalStr + recStr;

                            DependencyService.Get<InterfaceFichierManipulation>().saveUserData(confGrStr, nom_fichier_str, true);
                        }

                        // The "#FIN" marker is the last line written on the success path.
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData("#FIN", nom_fichier_str, true);

                        //Teste si Centrale HS
                        if (lint == 00)
                        {

                            // With a zero user count no alert is shown at all, even though the
                            // configuration sections were written.
                            if(ValMaxlint == 0)
                            {
                            }
                            else {

                                // lint is 0 with a nonzero count, so the first user request
                                // failed; the configuration sections were still appended.
                                await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_SauvegarderLaBdd, "OK");
                            }
                        }
                        else if (_Base.SimpleVwMdl.quitCommandActual == true)
                        {

                            // Reached when a stop request or three failed resends cut the user
                            // section short.
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question14, "OK");

                        }
                        else
                        {

                            // Every user and every configuration section was written.
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question06, FicLangue.S_SauvegarderLaBdd, "OK");
                        }
                        

                    }

                    catch
                    {
                        // Exceptions from the BLE exchange, the configuration collections or the
                        // file writes all end here; the file may stop partway through a section.
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_SauvegarderLaBdd, "OK");
                    }
                }
                IsProgressBarVisible = false;
                _Base.SimpleVwMdl.isCommandBusy = false;

            }
            else
            {
                // Asks whether to stop the running command; a yes only sets the flag that the
                // loops check.
                bool answer = await App.Current.MainPage.DisplayAlert("Question:", FicLangue.S_Question14, FicLangue.S_OUI, FicLangue.S_NON);
                if (answer)
                {
                    _Base.SimpleVwMdl.quitCommandActual = true;
                }
            }
            CountValue = " ";
            await Task.Delay(1);

        }

        public ICommand GererBddTotListCommand { get; private set; }
        /// <summary>
        /// Opens the list page with FlagUserOnly set to false; while another command is busy the
        /// tap is ignored with no message.
        /// </summary>
        public async Task GererBddTotList()
        {
            if (!_Base.SimpleVwMdl.isCommandBusy)
            {
                _Base.SimpleVwMdl.isCommandBusy = true;

                FlagUserOnly = false;
                UserInfo _user = new UserInfo();
                _user._isPermanent = true;
                try
                {
                    // PushModalAsync completes once the page is shown, not when it is closed, so
                    // "FlagUserSave" goes out while the page is still open.
                    var taskpush = _navigation.PushModalAsync(new GererBddListVw());
                    await taskpush;

                    if (taskpush.IsCompleted)
                    {
                        MessagingCenter.Send(this, "FlagUserSave", FlagUserOnly);
                    }
                }
                catch (Exception)
                {

                }
                // Released even when the push throws, because the catch above swallows the
                // exception.
                _Base.SimpleVwMdl.isCommandBusy = false;
                
            }
        }
        public ICommand GererBddUserListCommand { get; private set; }
        /// <summary>
        /// Same flow as GererBddTotList, except that FlagUserOnly is set to true before the list
        /// page opens.
        /// </summary>
        public async Task GererBddUserList()
        {
            if (!_Base.SimpleVwMdl.isCommandBusy)
            {
                _Base.SimpleVwMdl.isCommandBusy = true;

                FlagUserOnly = true;
                UserInfo _user = new UserInfo();
                _user._isPermanent = true;
                try
                {
                    var taskpush = _navigation.PushModalAsync(new GererBddListVw());
                    await taskpush;

                    if (taskpush.IsCompleted)
                    {
                        // The receiver gets this instance as sender and the users-only flag as its
                        // argument.
                        MessagingCenter.Send(this, "FlagUserSave", FlagUserOnly);
                    }
                }
                catch (Exception)
                {

                }
                // The busy flag is released here whether the push succeeded or failed.
                _Base.SimpleVwMdl.isCommandBusy = false;

            }
        }
        #endregion


    }

}
