/*
 * Backs the form that edits one time schedule of the current configuration. Other pages drive it
 * through MessagingCenter messages: they set the form's enabled state, pick a schedule number and
 * display mode, and ask for the edited data back. Picking a number copies that schedule into the
 * static working copy _plagehoraire and snapshots it into _plagehoraireOld. Changing the number or
 * mode rebuilds ListTranches with one row per day or day group, and each row's change event writes
 * back into _plage. Each edit recomputes the validate-button state and broadcasts it, and cleanUp
 * drops the four subscriptions made by the constructor.
 */
using Plugin.BLE.Abstractions.Contracts;
using m2000bt.Model;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.Model.ObjetModifie;
using m2000bt.View.FormulaireView;
using m2000bt.ViewModel._Base;
using m2000bt.ViewModel.FormulaireCell;
using Plugin.Settings;
using System;
using System.Linq;
using Xamarin.Forms;

namespace m2000bt.ViewModel.FormulaireView
{
    public class FormConfigPlageHoraireVwMdl:BaseConfCentralVwMdl
    {
        /// <summary>
        /// Static, so every instance and the message handlers share the one working copy; the
        /// constructor replaces it with a fresh, initialised schedule.
        /// </summary>
        public static PlageHoraire _plagehoraire;
        public static PlageHoraire _plagehoraireOld;
        /// <summary>
        /// Latch: once set, the validate button stays on until a new instance resets it in the
        /// constructor.
        /// </summary>
        static bool enableValidButtonLastStatus;
        #region EVENT & FUNCTION
        //===================================
        public EventHandler SetAffichagePlageHoraire;
        /// <summary>
        /// Sends true when actionDMD is set or the latch is on, and then keeps the latch on.
        /// Otherwise it compares the working copy with the snapshot and sends nothing while there
        /// is no snapshot yet.
        /// </summary>
        private void sendValidButtonStatus(bool actionDMD)
        {
            if (actionDMD || enableValidButtonLastStatus)
            {
                MessagingCenter.Send<FormConfigPlageHoraireVwMdl, bool>(this, "ManagePlageHoraireValidButtonView", true);
                enableValidButtonLastStatus = true;
            }
            else if(_plagehoraireOld != null)
            {
                // Only the enabled flag, the name and the display type are compared; edits to the
                // day slots turn the button on through the latch set in Handle_ItemSelected.
                if (_plagehoraire._isEnable != _plagehoraireOld._isEnable
                    || _plagehoraire._nom != _plagehoraireOld._nom
                    || _plagehoraire._typeAffichagePlageHoraire != _plagehoraireOld._typeAffichagePlageHoraire)
                {
                    MessagingCenter.Send<FormConfigPlageHoraireVwMdl, bool>(this, "ManagePlageHoraireValidButtonView", true);
                }
                else
                {
                    MessagingCenter.Send<FormConfigPlageHoraireVwMdl, bool>(this, "ManagePlageHoraireValidButtonView", false);
                }
            }

        }

        private PlgHoraire_Cst.E_modeAffPlage _modeAffichagePlageHoraire;
        public PlgHoraire_Cst.E_modeAffPlage ModeAffichagePlageHoraire
        {
            get { return _modeAffichagePlageHoraire; }
            // The list is rebuilt only when the mode really changes, and no PropertyChanged is
            // raised for this property.
            set
            {
                if (ModeAffichagePlageHoraire != value)
                {
                    _modeAffichagePlageHoraire = value;
                    InitList();
                }
            }
        }

        private MList<MyPlageHoraireShowTabVwMdl> _listTranches;
        public MList<MyPlageHoraireShowTabVwMdl> ListTranches
        {
            get { return _listTranches; }
            set
            {
                _listTranches = value;
                RaisePropertyChanged("ListTranches");
            }
        }

        byte _numeroPlageHoraire;
        /// <summary>
        /// The number is 1-based: a value of 3 loads the element at index 2 of the configuration's
        /// schedule list.
        /// </summary>
        byte NumeroPlageHoraire
        {
            get { return _numeroPlageHoraire; }
            set
            {
                if (NumeroPlageHoraire != value)
                {
                    _numeroPlageHoraire = value;
                    _plagehoraire.copyFrom(_currConfig._plageHorairesList.ElementAt(NumeroPlageHoraire - 1));
                    // The snapshot is taken right after the copy, so sendValidButtonStatus reports
                    // no change until the user edits something.
                    _plagehoraireOld = FuncStatic.Clone(_plagehoraire);

                    // Maps the stored display type to a mode (0 independent days, 1 short week, 2
                    // long week); any other value leaves the current mode in place.
                    if (_plagehoraire._typeAffichagePlageHoraire == 0)
                        ModeAffichagePlageHoraire = PlgHoraire_Cst.E_modeAffPlage.INDEPENDENT;
                    else if (_plagehoraire._typeAffichagePlageHoraire == 1)
                        ModeAffichagePlageHoraire = PlgHoraire_Cst.E_modeAffPlage.SEMAINE_COURTE;
                    else if (_plagehoraire._typeAffichagePlageHoraire == 2)
                        ModeAffichagePlageHoraire = PlgHoraire_Cst.E_modeAffPlage.SEMAINE_LONGUE;

                    // Rebuilds the rows even when the mode did not change, because the loaded
                    // schedule did; if the mode did change, the list is built twice.
                    InitList();
                }
            }
        }

        bool _isFormulaireEnable { get; set; }
        public bool IsFormulaireEnable
        {
            get { return _isFormulaireEnable; }
            set
            {
                if (_isFormulaireEnable != value)
                {
                    _isFormulaireEnable = value;
                    sendValidButtonStatus(false);
                    RaisePropertyChanged("IsFormulaireEnable");
                }
            }
        }

        /// <summary>
        /// Writes straight into the working copy with no equality check, so every assignment
        /// re-evaluates the button and raises PropertyChanged.
        /// </summary>
        public bool IsPlageHoraireEnable
        {
            get { return _plagehoraire._isEnable; }
            set
            {
                _plagehoraire._isEnable = value;
                sendValidButtonStatus(false);
                RaisePropertyChanged("IsPlageHoraireEnable");
            }
        }

        public string NomPlageHoraire
        {
            get { return _plagehoraire._nom; }
            set
            {
                // Names are capped at 20 characters before formatting: a 25-character entry keeps
                // only its first 20.
                if (value.Length <= 20)
                {
                    _plagehoraire._nom = m2000bt.Model.FicLangue.formatM2000nom(value);
                }
                else
                {
                    _plagehoraire._nom = m2000bt.Model.FicLangue.formatM2000nom(value.Substring(0, 20));
                }
                sendValidButtonStatus(false);
                RaisePropertyChanged("NomPlageHoraire");
            }
        }
        #endregion
        //=============================================================================
        #region INIT
        //===================================
        public FormConfigPlageHoraireVwMdl(INavigation nav)
        {
            _navigation = nav;
            // Resetting the static latch here means a new form starts with the validate button
            // governed only by real differences.
            enableValidButtonLastStatus = false;

            _plagehoraire = new PlageHoraire();
            _plagehoraire.initPlageHoraire();

            MessagingCenter.Subscribe<object, bool>(this, "FormConfigPlageHoraireFormEnableStatusCMD", (sender, arg) =>
            {
                IsFormulaireEnable = arg;
            });

            MessagingCenter.Subscribe<object, PlgHoraire_Cst.E_modeAffPlage>(this, "FormConfigPlageHoraireAffichageCMD", (sender, arg) =>
            {
                // The stored type is written before the mode is set, because setting the mode runs
                // InitList, whose valid-button check compares this type with the snapshot.
                switch (arg)
                {
                    case PlgHoraire_Cst.E_modeAffPlage.SEMAINE_COURTE:
                        _plagehoraire._typeAffichagePlageHoraire = 1;
                        break;
                    case PlgHoraire_Cst.E_modeAffPlage.SEMAINE_LONGUE:
                        _plagehoraire._typeAffichagePlageHoraire = 2;
                        break;
                    case PlgHoraire_Cst.E_modeAffPlage.INDEPENDENT:
                    default:
                        _plagehoraire._typeAffichagePlageHoraire = 0;
                        break;
                }
                ModeAffichagePlageHoraire = arg;
            });

            MessagingCenter.Subscribe<object>(this, "FormConfigPlageHoraireDataCMD", (sender) =>
            {
                // Replies with the live working copy on a separate result message, so the
                // requester must subscribe to that message before sending the request.
                MessagingCenter.Send(this, "FormConfigPlageHoraireDataRESULT", _plagehoraire);
            });

            MessagingCenter.Subscribe<object, byte>(this, "FormConfigPlageHoraireFormNumeroPlageCMD", (sender, arg) =>
            {
                NumeroPlageHoraire = arg;
            });
        }

        /// <summary>
        /// Each Unsubscribe uses the same type arguments as its Subscribe, since MessagingCenter
        /// matches subscriptions by sender and argument types as well as by message name.
        /// </summary>
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<object, bool>(this, "FormConfigPlageHoraireFormEnableStatusCMD");
            MessagingCenter.Unsubscribe<object>(this, "FormConfigPlageHoraireDataCMD");
            MessagingCenter.Unsubscribe<object, byte>(this, "FormConfigPlageHoraireFormNumeroPlageCMD");
            MessagingCenter.Unsubscribe<object, PlgHoraire_Cst.E_modeAffPlage>(this, "FormConfigPlageHoraireAffichageCMD");
        }
        //===================================

        public void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null; //de-select the row
        }

        public async void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var listview = sender as ListView;
            // Clearing the selection at the end of this handler raises the event again with a null
            // item, and this return ignores it.
            if (listview.SelectedItem == null)
            {
                return;
            }
            // The handler is detached while the page is pushed, so the de-selection below does not
            // re-enter it.
            listview.ItemSelected -= Handle_ItemSelected;
            // Opening a day's time slots cannot be compared against the snapshot, so this latches
            // the validate button on.
            sendValidButtonStatus(true);
            var s = e.SelectedItem as MyPlageHoraireShowTabVwMdl;
            // Any navigation failure is swallowed, so the selection is still cleared and the
            // handler re-attached.
            try
            {
                await _navigation.PushAsync(new FormConfigTranchesHoraireVw(s));
            }
            catch (Exception)
            { }
            listview.SelectedItem = null; //de-select the row
            listview.ItemSelected += Handle_ItemSelected;
        }
        #endregion
        //=============================================================================
        #region PROGRAM
        //===================================
        public void InitList()
        {
            // Self-assignments that raise PropertyChanged for the freshly loaded values and
            // refresh the button; the name is also re-truncated and re-formatted.
            IsPlageHoraireEnable = _plagehoraire._isEnable;
            NomPlageHoraire = _plagehoraire._nom;

            MList<MyPlageHoraireShowTabVwMdl> tmp = new MList<MyPlageHoraireShowTabVwMdl>();

            if (ModeAffichagePlageHoraire == PlgHoraire_Cst.E_modeAffPlage.INDEPENDENT)
            {
                for (byte i = 0; i < FicLangue.jourSemaine.Count; i++)
                {
                    MyPlageHoraireShowTabVwMdl obj = new MyPlageHoraireShowTabVwMdl(_plagehoraire._plage.ElementAt(i), FicLangue.jourSemaine.ElementAt(i)); //ajout d'un element
                    obj._valueChanged += UpdatePlageHoraireIndependante;
                    tmp.Add(obj);
                }
            }
            else if (ModeAffichagePlageHoraire == PlgHoraire_Cst.E_modeAffPlage.SEMAINE_LONGUE)
            {
                for (byte i = 0; i < FicLangue.jourSemaineLongue.Count; i++)
                {
                    MList<TrancheHoraire> tmp3 = new MList<TrancheHoraire>();

                    // Each long-week row shows one representative slot of its group: weekdays use
                    // slot 1, Friday slot 6, Saturday 7 and Sunday 8; these match the groups
                    // written by UpdatePlageHoraireLongue.
                    if (i == 0) // semaine
                        tmp3 = _plagehoraire._plage.ElementAt(1);
                    else if (i == 1) // vendredi
                        tmp3 = _plagehoraire._plage.ElementAt(6);
                    else if (i == 2) // samedi
                        tmp3 = _plagehoraire._plage.ElementAt(7);
                    else if (i == 3) // dimanche
                        tmp3 = _plagehoraire._plage.ElementAt(8);

                    // A row index with no mapping keeps the new empty list created above.
                    MyPlageHoraireShowTabVwMdl obj = new MyPlageHoraireShowTabVwMdl(tmp3, FicLangue.jourSemaineLongue.ElementAt(i)
                        );//ajout d'un element
                    obj._valueChanged += UpdatePlageHoraireLongue;
                    tmp.Add(obj);
                }
            }
            else
            {
                for (byte i = 0; i < FicLangue.jourSemaineCourte.Count; i++)
                {
                    MList<TrancheHoraire> tmp2 = new MList<TrancheHoraire>();
                    // In short week, the weekday row shows slot 1 (of group 0 to 6), Saturday
                    // shows slot 7 and Sunday slot 8, matching UpdatePlageHoraireSemaineCourte.
                    if (i == 0)// semaine
                        tmp2 = _plagehoraire._plage.ElementAt(1);
                    else if (i == 1)//samedi
                        tmp2 = _plagehoraire._plage.ElementAt(7);
                    else if (i == 2)//dimanche
                        tmp2 = _plagehoraire._plage.ElementAt(8);

                    MyPlageHoraireShowTabVwMdl obj = new MyPlageHoraireShowTabVwMdl(tmp2, FicLangue.jourSemaineCourte.ElementAt(i)
                        );//ajout d'un element
                    obj._valueChanged += UpdatePlageHoraireSemaineCourte;
                    tmp.Add(obj);
                }
            }

            // Assigning the whole list through the property raises one PropertyChanged for the
            // bound view.
            ListTranches = tmp;

            byte tmp_nb_jour_configPH = _plagehoraire._typeAffichagePlageHoraire;
            byte tmp_nb_jour_configPHOld = _plagehoraireOld._typeAffichagePlageHoraire;
        }

        public void InitAffichage()
        {
            // Triggers a rebuild only if the current mode is not already INDEPENDENT.
            ModeAffichagePlageHoraire = PlgHoraire_Cst.E_modeAffPlage.INDEPENDENT;
        }
        //===================================
        public void UpdatePlageHoraireSemaineCourte(object sender, EventArgs ev)
        {
            var s = sender as MyPlageHoraireShowTabVwMdl;
            // Rows are told apart by their day label. The weekday row copies its slots into
            // positions 0 to 6, so all those days share the edited slots; any row that is neither
            // weekdays nor Saturday is treated as Sunday.
            if (s._nomJour == FicLangue.jourSemaineCourte[0])//semaine
            {
                _plagehoraire._plage.ReplaceAt(0, s._jour);
                _plagehoraire._plage.ReplaceAt(1, s._jour);
                _plagehoraire._plage.ReplaceAt(2, s._jour);
                _plagehoraire._plage.ReplaceAt(3, s._jour);
                _plagehoraire._plage.ReplaceAt(4, s._jour);
                _plagehoraire._plage.ReplaceAt(5, s._jour);
                _plagehoraire._plage.ReplaceAt(6, s._jour);
            }
            else if (s._nomJour == FicLangue.jourSemaineCourte[1])//samedi
            {
                _plagehoraire._plage.ReplaceAt(7, s._jour);
            }
            else //dimanche
            {
                _plagehoraire._plage.ReplaceAt(8, s._jour);
            }
        }

        public void UpdatePlageHoraireLongue(object sender, EventArgs ev)
        {
            var s = sender as MyPlageHoraireShowTabVwMdl;
            // Long week splits the days into positions 0 to 4, positions 5 and 6, position 7, and
            // position 8, each filled from the edited row.
            if (s._nomJour == FicLangue.jourSemaineLongue[0])//semaine
            {
                _plagehoraire._plage.ReplaceAt(0, s._jour);
                _plagehoraire._plage.ReplaceAt(1, s._jour);
                _plagehoraire._plage.ReplaceAt(2, s._jour);
                _plagehoraire._plage.ReplaceAt(3, s._jour);
                _plagehoraire._plage.ReplaceAt(4, s._jour);
            }
            else if (s._nomJour == FicLangue.jourSemaineLongue[1])//vendredi
            {
                _plagehoraire._plage.ReplaceAt(5, s._jour);
                _plagehoraire._plage.ReplaceAt(6, s._jour);
            }
            else if (s._nomJour == FicLangue.jourSemaineLongue[2])//samedi
            {
                _plagehoraire._plage.ReplaceAt(7, s._jour);
            }
            else //dimanche
            {
                _plagehoraire._plage.ReplaceAt(8, s._jour);
            }
        }

        public void UpdatePlageHoraireIndependante(object sender, EventArgs ev)
        {
            var s = sender as MyPlageHoraireShowTabVwMdl;

            // Finds the row's label among the day names and replaces the slot at that same index;
            // if the label occurs more than once, every matching index is replaced.
            for (byte i = 0; i < FicLangue.jourSemaine.Count; i++)
            {
                if (s._nomJour == FicLangue.jourSemaine[i])
                {
                    _plagehoraire._plage.ReplaceAt(i, s._jour);
                }
            }
        }
        #endregion
    }
}
