/*
 * Holds the editing state of one group form and exchanges it with the rest of the app through
 * MessagingCenter. A "FormConfigGroupesInitCMD" message loads a group into the bindable
 * properties, and the result is cloned into SimpleVwMdl.groupTempSave as the baseline. Most
 * setters then call EnableDisableValidButton, which compares the working _confGroup with that
 * baseline and toggles IsValidButtonEnabled. "FormConfigGroupesDataCMD" is answered with the
 * working group, and cleanUp removes the four subscriptions made in the constructor.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using m2000bt.Model;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.ViewModel._Base;
using System.Linq;

namespace m2000bt.ViewModel.FormulaireView
{
    /// <summary>
    /// Binds the form to the private _confGroup; the time-slot list is built from _currConfig,
    /// which comes from BaseConfCentralVwMdl.
    /// </summary>
    public class FormConfigRelayetLecteurVwMdl : BaseConfCentralVwMdl
    {
        //All enable pour les réglages des canaux
        #region canalenable
        private bool _ischannel1enable;

        private bool _ischannel2enable;

        private bool _ischannel3enable;

        private bool _ischannel4enable;
        #endregion

        //Les deux badges du groups sont enable ?
        #region isBadgeEnable
        private bool _isbadge1enable;

        private bool _isbadge2enable;
        #endregion

        #region ListTypeRefDisponibles
        /// <summary>
        /// Public backing field; the view should go through ListTypeGroupDisponibles so that change
        /// notification is raised.
        /// </summary>
        public List<string> _listTypeGroupDisponibles;
        #endregion

        #region ListPlagesDisponibles
        public List<string> _listPlagesHorairesDisponibles;
        #endregion

        /// <summary>
        /// Invoked directly by the ModeCentrale setter, so it must be assigned before ModeCentrale
        /// is first set, which includes any init message.
        /// </summary>
        public System.EventHandler ModeCentraleValueChanged { get; set; }

        #region ModeControleCentrale
        ConfCentrale_Cst.E_ModeM2000 _modeCentrale { get; set; }
        /// <summary>
        /// Written from "ModeCentraleCMD" messages and forced to AUTONOME on each init; every write
        /// notifies the view and then raises ModeCentraleValueChanged.
        /// </summary>
        public ConfCentrale_Cst.E_ModeM2000 ModeCentrale
        {
            get { return _modeCentrale; }
            set
            {
                _modeCentrale = value;

                RaisePropertyChanged("ModeCentrale");

                ModeCentraleValueChanged(this, new System.EventArgs());
            }
        }
        #endregion

        #region NomDuGroup
        /// <summary>
        /// Reads and writes the name stored in _confGroup, so the name takes part in the change
        /// check.
        /// </summary>
        public string NomGroup
        {
            get { return _confGroup._nom; }
            // A name between the minimum and maximum lengths is stored after formatting, a longer
            // one is cut to the maximum, and a shorter one is ignored and the previous name stays.
            // If the maximum were 20, a 25-character entry would keep its first 20 characters.
            set
            {
                //if le nom fait moins de 20 charactères
                if (value.Length <= ConfGroup_Cst.MAX_LEN_NOM_GROUP && value.Length >= ConfGroup_Cst.MIN_LEN_NOM_GROUP)
                {
                    _confGroup._nom = FicLangue.formatM2000nom(value);

                    //On previens la vue qu'elle changé
                    RaisePropertyChanged("NomGroup");
                }

                // Truncation branch: the cut value is formatted and stored, just as a valid name
                // is.
                if (value.Length > ConfGroup_Cst.MAX_LEN_NOM_GROUP)
                {
                    value = value.Substring(0, ConfGroup_Cst.MAX_LEN_NOM_GROUP);
                    _confGroup._nom = FicLangue.formatM2000nom(value);
                    RaisePropertyChanged("NomGroup");
                }

                // Runs even when a too-short name was rejected, so the button state always
                // reflects the stored name.
                EnableDisableValidButton();
            }
        }
        #endregion

        #region IsChannel1Enable
        public bool IsChannel1Enable
        {
            get { return _ischannel1enable; }
            set
            {
                this._ischannel1enable = value;
                RaisePropertyChanged("IsChannel1Enable");

                EnableDisableValidButton();
            }
        }
        #endregion

        #region IsChannel2Enable
        public bool IsChannel2Enable
        {
            get { return _ischannel2enable; }
            set
            {
                this._ischannel2enable = value;
                RaisePropertyChanged("IsChannel2Enable");

                EnableDisableValidButton();
            }
        }
        #endregion

        #region IsChannel3Enable
        public bool IsChannel3Enable
        {
            get { return _ischannel3enable; }
            set
            {
                this._ischannel3enable = value;
                RaisePropertyChanged("IsChannel3Enable");

                EnableDisableValidButton();
            }
        }
        #endregion

        #region IsChannel4Enable
        public bool IsChannel4Enable
        {
            get { return _ischannel4enable; }
            set
            {
                this._ischannel4enable = value;
                RaisePropertyChanged("IsChannel4Enable");

                EnableDisableValidButton();
            }
        }
        #endregion

        #region IsBadge1Enable
        public bool IsBadge1Enable
        {
            get { return _isbadge1enable; }
            set
            {
                this._isbadge1enable = value;
                RaisePropertyChanged("IsBadge1Enable");

                EnableDisableValidButton();
            }
        }

        #region IsBadge2Enable
        public bool IsBadge2Enable
        {
            get { return _isbadge2enable; }
            set
            {
                this._isbadge2enable = value;
                RaisePropertyChanged("IsBadge2Enable");

                EnableDisableValidButton();
            }
        }
        #endregion

        #region IsGroupEnable
        /// <summary>
        /// Stored in _confGroup, so toggling it is compared against the baseline.
        /// </summary>
        public bool IsGroupEnable
        {
            get { return _confGroup._isGroupEnable; }
            set
            {
                this._confGroup._isGroupEnable = value;
                RaisePropertyChanged("IsGroupEnable");

                EnableDisableValidButton();
            }
        }
        #endregion

        #region IsPassDroitAntiPassBack
        public bool IsPassDroitAntiPassBack
        {
            get { return _confGroup._isPassdroitAntiPassBackTime; }
            set
            {
                this._confGroup._isPassdroitAntiPassBackTime = value;
                RaisePropertyChanged("IsPassDroitAntiPassBack");

                EnableDisableValidButton();
            }
        }
        #endregion

        #region IsPassdroitEntreeConditionnelle
        public bool IsPassdroitEntreeConditionnelle
        {
            get { return _confGroup._isPassdroitEntreeConditionnelle; }
            set
            {
                this._confGroup._isPassdroitEntreeConditionnelle = value;
                RaisePropertyChanged("IsPassdroitEntreeConditionnelle");

                EnableDisableValidButton();
            }
        }
        #endregion

        #region TypeGroupSelected
        /// <summary>
        /// The channel choices depend on the identifier type, so the channel list is rebuilt before
        /// the change check runs.
        /// </summary>
        public ConfGroup_Cst.E_TypeIdentifiant TypeGroupSelected
        {
            get { return _confGroup._typeIdentifiant; }
            set
            {
                this._confGroup._typeIdentifiant = value;
                RaisePropertyChanged("TypeGroupSelected");

                // Must follow the assignment above, because SetListCanaux reads TypeGroupSelected
                // back.
                SetListCanaux();

                EnableDisableValidButton();
            }
        }
        #endregion

        #region ListTypeGroupDisponibles
        public List<string> ListTypeGroupDisponibles
        {
            get { return _listTypeGroupDisponibles; }
            set
            {
                // Compares references, so assigning the same list instance after changing its
                // contents raises no notification.
                if (value != _listTypeGroupDisponibles)
                {
                    _listTypeGroupDisponibles = value;
                    RaisePropertyChanged("ListTypeGroupDisponibles");
                }
            }
        }
        #endregion

        #region NumPlageHoraireGroup
        public byte NumPlageHoraireGroup
        {
            get { return _confGroup._numPlageHoraire; }
            set
            {
                // Setting the same slot number again does nothing, neither notification nor a
                // button check.
                if (_confGroup._numPlageHoraire != value)
                {
                    _confGroup._numPlageHoraire = value;
                    RaisePropertyChanged("NumPlageHoraireGroup");

                    EnableDisableValidButton();
                }
            }
        }
        #endregion

        #region ListPlagesHorairesDisponibles
        public List<string> ListPlagesHorairesDisponibles
        {
            get { return _listPlagesHorairesDisponibles; }
            set
            {
                if (value != _listPlagesHorairesDisponibles)
                {
                    _listPlagesHorairesDisponibles = value;
                    RaisePropertyChanged("ListPlagesHorairesDisponibles");
                }
            }
        }
        #endregion

        #region CanalSelected

        #region CanalSelectedR1
        /// <summary>
        /// Relay channel 1 is element 0 of _confGroup._canalRelais, and relay 2 is element 1.
        /// ElementAt throws if the sequence is shorter, so the group must carry at least two relay
        /// entries.
        /// </summary>
        public byte CanalSelectedR1
        {
            get
            {
                return _confGroup._canalRelais.ElementAt(0);
            }
            set
            {
                _confGroup._canalRelais.ReplaceAt(0, value);

                RaisePropertyChanged("CanalSelectedR1");

                EnableDisableValidButton();
            }
        }
        #endregion

        #region CanalSelectedR2
        public byte CanalSelectedR2
        {
            get
            {
                return _confGroup._canalRelais.ElementAt(1);
            }
            set
            {
                _confGroup._canalRelais.ReplaceAt(1, value);

                RaisePropertyChanged("CanalSelectedR2");

                EnableDisableValidButton();
            }
        }
        #endregion
        #region CanalSelectedR3
        /// <summary>
        /// Relays 3 and 4 are held only here as strings. They are not written into _confGroup, so
        /// they are neither compared nor sent in the data reply.
        /// </summary>
        private string _canalSelectedR3;
        public string CanalSelectedR3
        {
            get
            {
                return _canalSelectedR3;
            }
            set
            {
                this._canalSelectedR3 = value;

                RaisePropertyChanged("CanalSelectedR3");

                EnableDisableValidButton();
            }
        }
        #endregion

        #region CanalSelectedR4
        private string _canalSelectedR4;
        public string CanalSelectedR4
        {
            get
            {
                return _canalSelectedR4;
            }
            set
            {
                this._canalSelectedR4 = value;

                RaisePropertyChanged("CanalSelectedR4");

                EnableDisableValidButton();
            }
        }
        #endregion

        #endregion

        #region ListCanauxDisponibles
        public List<string> _listCanauxDisponibles;
        public List<string> ListCanauxDisponibles
        {
            get { return _listCanauxDisponibles; }
            set
            {
                if (value != _listCanauxDisponibles)
                {
                    _listCanauxDisponibles = value;
                    RaisePropertyChanged("ListCanauxDisponibles");
                }
            }
        }
        #endregion

        #region EtatDiversBouton
        //Le bouton enregistrer est actif
        private bool _isValidButtonEnabled { get; set; }
        /// <summary>
        /// Only a real change notifies the view and sends "FormConfigGroupesValidButtonCMD", so
        /// listeners receive one message per transition, not one per edit.
        /// </summary>
        public bool IsValidButtonEnabled
        {
            get { return _isValidButtonEnabled; }
            set
            {
                if (_isValidButtonEnabled != value)
                {
                    _isValidButtonEnabled = value;
                    RaisePropertyChanged("IsValidButtonEnabled");

                    //We ask to the formulaire group controler to enable it's button.
                    MessagingCenter.Send(this, "FormConfigGroupesValidButtonCMD");
                }
            }
        }

        //Le formulaire est actif
        private bool _isFormulaireEnable { get; set; }
        /// <summary>
        /// Driven by "FormConfigGroupesFormEnableStatusCMD" and set to true at the end of the
        /// constructor.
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
                }
            }
        }
        #endregion
        #endregion

        //All variables
        #region env
        private ConfGroup _confGroup = new ConfGroup();
        #endregion

        #region public method

        /// <summary>
        /// The lists are filled before subscribing, so the pickers already hold choices when the
        /// first init message arrives. Subscriptions are tied to this instance and remain until
        /// cleanUp is called.
        /// </summary>
        public FormConfigRelayetLecteurVwMdl()
        {
            SetListTypeGroupe();
            SetListPlageHoraire();

            // Values go through the property setters so the view is notified. Each setter already
            // runs the change check, but at that moment the check compares against the previous
            // baseline; the clone and the reset at the end settle the final state.
            MessagingCenter.Subscribe<object, ConfGroup>(this, "FormConfigGroupesInitCMD", (sender, arg) =>
            {
                //Les valeurs dans la centrale du group , A utiliser pour la validation du changement
                NomGroup = arg._nom;
                IsPassDroitAntiPassBack = arg._isPassdroitAntiPassBackTime;
                IsPassdroitEntreeConditionnelle = arg._isPassdroitEntreeConditionnelle;
                // The type is set before the relay channels, so the channel list matching the type
                // exists when the channel values are applied.
                TypeGroupSelected = arg._typeIdentifiant;
                NumPlageHoraireGroup = arg._numPlageHoraire;
                CanalSelectedR1 = arg._canalRelais.ElementAt(0);
                CanalSelectedR2 = arg._canalRelais.ElementAt(1);
                // This field has no property, so it is copied directly; it is not part of the
                // change check.
                _confGroup._numGroupMemoire = arg._numGroupMemoire;
                IsGroupEnable = arg._isGroupEnable;

                // Each init resets the mode to AUTONOME, which also fires
                // ModeCentraleValueChanged.
                this.ModeCentrale = ConfCentrale_Cst.E_ModeM2000.AUTONOME;

                //Sauvegarde des valeurs pour comparaison ulterieur
                SimpleVwMdl.groupTempSave = Model.Constantes.FuncStatic.Clone<ConfGroup>(_confGroup);

                // The working group was just cloned as the baseline, so nothing differs and the
                // button is turned off.
                IsValidButtonEnabled = false;
            });

            // Replies by sending _confGroup itself as the argument of
            // "FormConfigGroupesDataRESULT"; relays 3 and 4 and the channel and badge flags are
            // not part of it.
            MessagingCenter.Subscribe<object>(this, "FormConfigGroupesDataCMD", (sender) =>
            {
                MessagingCenter.Send(this, "FormConfigGroupesDataRESULT", _confGroup);
            });


            MessagingCenter.Subscribe<object,bool>(this, "FormConfigGroupesFormEnableStatusCMD", (sender,arg) =>
            {
                IsFormulaireEnable = arg;
            });

            MessagingCenter.Subscribe<object, ConfCentrale_Cst.E_ModeM2000>(this, "ModeCentraleCMD", (sender, arg) =>
            {
                ModeCentrale = arg;
            });

            IsFormulaireEnable = true;
        }


        /// <summary>
        /// Removes exactly the four subscriptions made in the constructor; without this call the
        /// handlers keep firing for this instance.
        /// </summary>
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<object, ConfGroup>(this, "FormConfigGroupesInitCMD");
            MessagingCenter.Unsubscribe<object, bool>(this, "FormConfigGroupesFormEnableStatusCMD");
            MessagingCenter.Unsubscribe<object>(this, "FormConfigGroupesDataCMD");
            MessagingCenter.Unsubscribe<object, ConfCentrale_Cst.E_ModeM2000>(this, "ModeCentraleCMD");
        }


        #region  Outils

        /// <summary>
        /// Returns nothing. It sets IsValidButtonEnabled to true if any of seven fields differs
        /// from the baseline and to false when all match, so undoing an edit disables the button
        /// again. For example, with a baseline time slot of 2, setting 3 enables the button and
        /// setting 2 again disables it.
        /// </summary>
        public void EnableDisableValidButton()
        {
            if ((SimpleVwMdl.groupTempSave._nom != _confGroup._nom) ||
                (SimpleVwMdl.groupTempSave._isGroupEnable != _confGroup._isGroupEnable) ||
                (SimpleVwMdl.groupTempSave._numPlageHoraire != _confGroup._numPlageHoraire) ||
                (SimpleVwMdl.groupTempSave._isPassdroitAntiPassBackTime != _confGroup._isPassdroitAntiPassBackTime) ||
                (SimpleVwMdl.groupTempSave._isPassdroitEntreeConditionnelle != _confGroup._isPassdroitEntreeConditionnelle) ||
                (SimpleVwMdl.groupTempSave._typeIdentifiant != _confGroup._typeIdentifiant) ||
                (!SimpleVwMdl.groupTempSave._canalRelais.SequenceEqual(_confGroup._canalRelais)))
            {
                IsValidButtonEnabled = true;
            }
            else
            {
                IsValidButtonEnabled = false;
            }
        }


        /// <summary>
        /// Builds the time-slot choices: the two fixed labels always come first, then the names of
        /// enabled slots in list order. For example, with three slots where only the second is
        /// enabled, the list holds three entries: both fixed labels and that slot's name.
        /// </summary>
        public void SetListPlageHoraire()
        {
            List<string> s = new List<string>();

            //Set le string always
            s.Add(FicLangue.ChoixPlageHoraireFixeString[0]);
            s.Add(FicLangue.ChoixPlageHoraireFixeString[1]);

            foreach (PlageHoraire ph in _currConfig._plageHorairesList)
            {
                if (ph._isEnable)
                {
                    s.Add(ph._nom);
                }
            }

            //Les plages horaires disponibles 
            ListPlagesHorairesDisponibles = s;
        }

        /// <summary>
        /// Builds the channel choices for the current identifier type; any type other than the
        /// three handled here produces an empty list.
        /// </summary>
        public void SetListCanaux()
        {
            byte i = 0;
            //Les canaux disponibles 
            List<string> s = new List<string>();

            if (TypeGroupSelected == ConfGroup_Cst.E_TypeIdentifiant.EMETTEUR)
            {
                for (i = 0; i < ConfGroup_Cst.MAX_CANAUX_EMETTEUR; i++)
                {
                    s.Add(FicLangue.S_CanauxUtilisateurs[i]);
                }
            }
            else if (TypeGroupSelected == ConfGroup_Cst.E_TypeIdentifiant.BADGE)
            {
                // The badge list takes entries 0, 5 and 6, so its positions 1 and 2 hold strings 5
                // and 6 of S_CanauxUtilisateurs rather than strings 1 and 2.
                s.Add(FicLangue.S_CanauxUtilisateurs[0]);
                s.Add(FicLangue.S_CanauxUtilisateurs[5]);
                s.Add(FicLangue.S_CanauxUtilisateurs[6]);
            }
            else if (TypeGroupSelected == ConfGroup_Cst.E_TypeIdentifiant.BADGE_EMETTEUR)
            {
                for (i = 0; i < ConfGroup_Cst.MAX_CANAUX_EMET_BADGE; i++)
                {
                    s.Add(FicLangue.S_CanauxUtilisateurs[i]);
                }
            }


            ListCanauxDisponibles = s;
        }


        /// <summary>
        /// Copies S_TypeGroupString into a new list, so the setter always sees a different
        /// reference and notifies the view.
        /// </summary>
        public void SetListTypeGroupe()
        {
            List<string> s = new List<string>(FicLangue.S_TypeGroupString);

            //La liste des reférences disponibles
            ListTypeGroupDisponibles = s;
        }
        #endregion
        #endregion

    }
}
