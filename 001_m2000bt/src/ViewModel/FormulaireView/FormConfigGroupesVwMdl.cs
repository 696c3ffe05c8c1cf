/*
 * Holds one group configuration being edited by a form and exposes its fields as bindable
 * properties, each of whose setters writes into the private ConfGroup and then re-runs
 * EnableDisableValidButton. That method compares the edited state against the snapshot kept in
 * SimpleVwMdl.groupTempSave, so the validate button lights up only when something differs. Relay
 * channel bytes are held in SimpleVwMdl.canalRelais1 and canalRelais2, where the relay management
 * page also writes them, and are shown here as short labels built by textoRelay. The constructor
 * subscribes to five MessagingCenter messages (load, read back, enable form, set mode, relay page
 * closed), and cleanUp removes exactly those five.
 */
using m2000bt.Model;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.View.FormulaireView;
using m2000bt.ViewModel._Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace m2000bt.ViewModel.FormulaireView
{
    public class FormConfigGroupesVwMdl : BaseConfCentralVwMdl
    {

        /// <summary>
        /// Raised by the ModeCentrale setter without a null check, so a handler must be attached
        /// before ModeCentrale is first set, which the load message always does.
        /// </summary>
        public EventHandler ModeCentraleValueChanged { get; set; }
        ConfCentrale_Cst.E_ModeM2000 _modeCentrale { get; set; }
        public ConfCentrale_Cst.E_ModeM2000 ModeCentrale
        {
            get { return _modeCentrale; }
            set
            {
                _modeCentrale = value;
                RaisePropertyChanged("ModeCentrale");
                ModeCentraleValueChanged(this, new EventArgs());
            }
        }

        public ICommand ManageRelayCommand { private set; get; }

        /// <summary>
        /// Opens the relay management page; the busy flag in SimpleVwMdl stops a second tap from
        /// pushing a second page while the first push is pending, and it is cleared after the push
        /// whether or not the push threw.
        /// </summary>
        public async Task ManageRelay(object numeroRelay)
        {
            if (SimpleVwMdl.isCommandBusy) return;
            SimpleVwMdl.isCommandBusy = true;

            try
            {
                await _navigation.PushAsync(new ManageRelayVw(0));
            }
            catch (Exception e)
            {
            }
            SimpleVwMdl.isCommandBusy = false;
        }

        bool _isRelay1ActiveFocus;
        string _stTRelay1List;

        public bool Relay1ListFocus
        {
            get { return _isRelay1ActiveFocus; }
            set
            {
                _isRelay1ActiveFocus = value;
                RaisePropertyChanged("Relay1ListFocus");
            }
        }

        /// <summary>
        /// Stores the value wrapped in angle brackets, so setting "B1" makes the getter return
        /// "&gt;B1&lt;".
        /// </summary>
        public string Relay1List2
        {
            get { return _stTRelay1List; }
            set
            {
                _stTRelay1List = ">" + value + "<";
                RaisePropertyChanged("Relay1List2");
        }
        }
    

        /// <summary>
        /// The name must not be null. A name within MIN_LEN_NOM_GROUP..MAX_LEN_NOM_GROUP is
        /// formatted and stored; a longer one is cut to MAX_LEN_NOM_GROUP characters and then
        /// stored; a shorter one is dropped and the stored name is kept, though the button state is
        /// still re-evaluated.
        /// </summary>
        public string NomGroup
        {
            get
            {
                return _confGroup._nom;
            }
            set
            {
                if ((value.Length <= ConfGroup_Cst.MAX_LEN_NOM_GROUP) && (value.Length >= ConfGroup_Cst.MIN_LEN_NOM_GROUP))
                {
                    _confGroup._nom = FicLangue.formatM2000nom(value);
                    RaisePropertyChanged("NomGroup");
                }
                if (value.Length > ConfGroup_Cst.MAX_LEN_NOM_GROUP)
                {
                    value = value.Substring(0, ConfGroup_Cst.MAX_LEN_NOM_GROUP);
                    _confGroup._nom = FicLangue.formatM2000nom(value);
                    RaisePropertyChanged("NomGroup");
                }
                EnableDisableValidButton();
            }
        }

        public bool IsGroupEnable
        {
            get
            {
                return _confGroup._isGroupEnable;
            }
            set
            {
                _confGroup._isGroupEnable = value;
                RaisePropertyChanged("IsGroupEnable");
                EnableDisableValidButton();
            }
        }

        public bool IsPassDroitAntiPassBack
        {
            get
            {
                return _confGroup._isPassdroitAntiPassBackTime;
            }
            set
            {
                _confGroup._isPassdroitAntiPassBackTime = value;
                RaisePropertyChanged("IsPassDroitAntiPassBack");
                EnableDisableValidButton();
            }
        }

        public bool IsPassdroitEntreeConditionnelle
        {
            get
            {
                return _confGroup._isPassdroitEntreeConditionnelle;
            }
            set
            {
                _confGroup._isPassdroitEntreeConditionnelle = value;
                RaisePropertyChanged("IsPassdroitEntreeConditionnelle");
                EnableDisableValidButton();
            }
        }
        /// <summary>
        /// Changing the identifier type rebuilds the channel list; if the new type differs from the
        /// snapshot, both relay channels are reset to that type's defaults (BADGE_EMETTEUR 17/34,
        /// BADGE 16/32, EMETTEUR 1/2) and their labels refreshed. Switching back to the snapshot's
        /// type leaves the channels as they are rather than restoring the saved ones.
        /// </summary>
        public ConfGroup_Cst.E_TypeIdentifiant TypeGroupSelected
        {
            get
            {
                return _confGroup._typeIdentifiant;
            }
            set
            {
                _confGroup._typeIdentifiant = value;
                RaisePropertyChanged("TypeGroupSelected");
                SetListCanaux();

                if (SimpleVwMdl.groupTempSave._typeIdentifiant != _confGroup._typeIdentifiant)
                {
                    if (_confGroup._typeIdentifiant == ConfGroup_Cst.E_TypeIdentifiant.BADGE_EMETTEUR)
                    {
                        SimpleVwMdl.canalRelais1 = 17;
                        SimpleVwMdl.canalRelais2 = 34;
                    }

                    if (_confGroup._typeIdentifiant == ConfGroup_Cst.E_TypeIdentifiant.BADGE)
                    {
                        SimpleVwMdl.canalRelais1 = 16;
                        SimpleVwMdl.canalRelais2 = 32;
                    }

                    if (_confGroup._typeIdentifiant == ConfGroup_Cst.E_TypeIdentifiant.EMETTEUR)
                    {
                        SimpleVwMdl.canalRelais1 = 1;
                        SimpleVwMdl.canalRelais2 = 2;
                    }
                    Relay1List = textoRelay(SimpleVwMdl.canalRelais1);
                    Relay2List = textoRelay(SimpleVwMdl.canalRelais2);
                    }

                EnableDisableValidButton();
            }
        }

        public List<string> _listTypeGroupDisponibles;
        public List<string> ListTypeGroupDisponibles
        {
            get { return _listTypeGroupDisponibles; }
            set
            {
                if (value != _listTypeGroupDisponibles)
                {
                    _listTypeGroupDisponibles = value;
                    RaisePropertyChanged("ListTypeGroupDisponibles");
                }
            }
        }

        /// <summary>
        /// Only a real change is stored and announced, so re-selecting the same entry raises
        /// nothing.
        /// </summary>
        public byte NumPlageHoraireGroup
        {
            get
            {
                return _confGroup._numPlageHoraire;
            }
            set
            {
                if (_confGroup._numPlageHoraire != value)
                {
                    _confGroup._numPlageHoraire = value;
                    RaisePropertyChanged("NumPlageHoraireGroup");
                    EnableDisableValidButton();
                }
            }
        }

        public List<string> _listPlagesHorairesDisponibles;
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

        /// <summary>
        /// Builds a relay label from a channel byte: bits under 0x30 add " B" followed by the badge
        /// digits whose masks match, bits under 0x0f add " C" followed by the channel digits 1 to 4
        /// whose masks match, and a byte with none of those bits gives "---". For example 0 gives
        /// "---", and 17 has bits in both groups, so it yields a " B…" part followed by a " C…"
        /// part.
        /// </summary>
        string textoRelay(Byte valorTmp)
        {
         
            string value = "";
            Byte resValue = (byte)(valorTmp & 0x30);
            if (resValue != 0)
            {
                value = value + " B";
                if ((byte)(valorTmp & BADGE1MASK) != 0)
                {
                    value = value + "1";
                }
                if ((byte)(valorTmp & BADGE2MASK) != 0)
                {
                    value = value + "2";
                }
            }
            Byte res2Value = (byte)(valorTmp & 0x0f);
            if (res2Value != 0)
            {
                value = value + " C";
                if ((byte)(valorTmp & CHANNEL1MASK) != 0)
                {
                    value = value + "1";
                }
                if ((byte)(valorTmp & CHANNEL2MASK) != 0)
                {
                    value = value + "2";
                }
                if ((byte)(valorTmp & CHANNEL3MASK) != 0)
                {
                    value = value + "3";

                }
                if ((byte)(valorTmp & CHANNEL4MASK) != 0)
                {
                    value = value + "4";
                }
            }
            // Only when neither bit group is set is the label replaced by the placeholder.
            if ((resValue == 0) && (res2Value == 0))
            {
                value = "---";
            }


            return value;
        }
  
        string _valRelay1List;

        /// <summary>
        /// Display text for relay 1, built by textoRelay from SimpleVwMdl.canalRelais1; the channel
        /// byte itself is not stored here.
        /// </summary>
        public string Relay1List
        {
            get
            {
                return _valRelay1List;
            }
            set
            {
                _valRelay1List = value;
                RaisePropertyChanged("Relay1List");
                EnableDisableValidButton();

            }
        }
        
        string _valRelay2List;

        public string Relay2List
        {
            get
            {
                return _valRelay2List;
            }
            set
            {
                _valRelay2List = value;
                RaisePropertyChanged("Relay2List");
                EnableDisableValidButton();

            }
        }


        /// <summary>
        /// Reads and writes slot 0 of the group's relay channel collection, which needs at least
        /// one entry; CanalSelectedR2 uses slot 1 the same way.
        /// </summary>
        public Byte CanalSelectedR1
        {
            get
            {
                return _confGroup._canalRelais.ElementAt<Byte>(0); ;
            }
            set
            {
                _confGroup._canalRelais.ReplaceAt(0, value);
                RaisePropertyChanged("CanalSelectedR1");
                EnableDisableValidButton();
            }
        }
        public Byte CanalSelectedR2
        {
            get
            {
                return _confGroup._canalRelais.ElementAt<Byte>(1); ;
            }
            set
            {
                _confGroup._canalRelais.ReplaceAt(1, value);
                RaisePropertyChanged("CanalSelectedR2");
                EnableDisableValidButton();
            }
        }
        /// <summary>
        /// Kept only in this view model; unlike R1 and R2 these two values are never written into
        /// the ConfGroup.
        /// </summary>
        string _canalSelectedR3;
        public string CanalSelectedR3
        {
            get
            {
                return _canalSelectedR3;
            }
            set
            {
                _canalSelectedR3 = value;
                RaisePropertyChanged("CanalSelectedR3");
                EnableDisableValidButton();
            }
        }
        string _canalSelectedR4;
        public string CanalSelectedR4
        {
            get
            {
                return _canalSelectedR4;
            }
            set
            {
                _canalSelectedR4 = value;
                RaisePropertyChanged("CanalSelectedR4");
                EnableDisableValidButton();
            }
        }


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

        bool _isValidButtonEnabled
        {
            get;
            set;
        }
        /// <summary>
        /// Sends FormConfigGroupesValidButtonCMD only when the value actually flips, so listeners
        /// see transitions rather than every re-evaluation.
        /// </summary>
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
                    MessagingCenter.Send<FormConfigGroupesVwMdl>(this, "FormConfigGroupesValidButtonCMD");
                }
            }
        }

        bool _isFormulaireEnable
        {
            get;
            set;
        }
        /// <summary>
        /// Toggled from outside through FormConfigGroupesFormEnableStatusCMD and set to true at the
        /// end of the constructor.
        /// </summary>
        public bool IsFormulaireEnable
        {
            get
            {
                return _isFormulaireEnable;
            }
            set
            {
                if (_isFormulaireEnable != value)
                {
                    _isFormulaireEnable = value;
                    RaisePropertyChanged("IsFormulaireEnable");
                }
            }
        }




        /// <summary>
        /// The group being edited; every bound setter writes here, and FormConfigGroupesDataCMD
        /// hands this same instance back to the requester.
        /// </summary>
        ConfGroup _confGroup = new ConfGroup();

        public FormConfigGroupesVwMdl()
        {
            // The type and time-range lists are built once here; the channel list is rebuilt only
            // when TypeGroupSelected is set.
            SetListTypeGroupe();
            SetListPlageHoraire();


            // Loads a group into the form. Fields go through the setters so name truncation and
            // list rebuilding apply, and TypeGroupSelected runs before the relay channels so any
            // type defaults it applies are then overwritten by the loaded values. The snapshot is
            // cloned last, after every field is in place, and the button is then forced off so a
            // freshly loaded group starts unchanged. The setters call EnableDisableValidButton
            // before the new snapshot exists, so SimpleVwMdl.groupTempSave must already hold a
            // group when this message arrives.
            MessagingCenter.Subscribe<Object, ConfGroup>(this, "FormConfigGroupesInitCMD", (sender, arg) => {

                NomGroup = arg._nom;
                IsPassDroitAntiPassBack = arg._isPassdroitAntiPassBackTime;
                IsPassdroitEntreeConditionnelle = arg._isPassdroitEntreeConditionnelle;
        TypeGroupSelected = arg._typeIdentifiant;
                NumPlageHoraireGroup = arg._numPlageHoraire;
                CanalSelectedR1 = arg._canalRelais.ElementAt<Byte>(0);
                CanalSelectedR2 = arg._canalRelais.ElementAt<Byte>(1);

                SimpleVwMdl.canalRelais1= CanalSelectedR1;
                SimpleVwMdl.canalRelais2= CanalSelectedR2;
                Relay1List = textoRelay( SimpleVwMdl.canalRelais1);
                Relay2List = textoRelay( SimpleVwMdl.canalRelais2);
                // The memory slot number has no bound property and is copied straight into the
                // edited group.
                _confGroup._numGroupMemoire = arg._numGroupMemoire;
                IsGroupEnable = arg._isGroupEnable;
                ModeCentrale = ConfCentrale_Cst.E_ModeM2000.AUTONOME;
                SimpleVwMdl.groupTempSave = FuncStatic.Clone<ConfGroup>(_confGroup);
                IsValidButtonEnabled = false;
        


            });
            // Answers a request for the current data with FormConfigGroupesDataRESULT carrying the
            // edited group.
            MessagingCenter.Subscribe<Object>(this, "FormConfigGroupesDataCMD", (sender) => {

                MessagingCenter.Send<FormConfigGroupesVwMdl, ConfGroup>(this, "FormConfigGroupesDataRESULT", _confGroup);

            });


            MessagingCenter.Subscribe<Object, bool>(this, "FormConfigGroupesFormEnableStatusCMD", (sender,arg) =>
            {
                IsFormulaireEnable = arg;
            });

            MessagingCenter.Subscribe<Object, ConfCentrale_Cst.E_ModeM2000>(this, "ModeCentraleCMD", (sender, arg) =>
            {
                ModeCentrale = arg;

            });

            // When the relay page closes, the shared channel bytes may have changed there, so both
            // labels are rebuilt from them.
            MessagingCenter.Subscribe<ManageRelayVwMdl, Boolean>(this, "ManageRelayEcranFerme", (sender, arg) =>
            {
                Relay1List = textoRelay(SimpleVwMdl.canalRelais1);
                Relay2List = textoRelay(SimpleVwMdl.canalRelais2);

            });
          


            IsFormulaireEnable = true;

        }

        /// <summary>
        /// Must be called when the form is discarded; otherwise MessagingCenter keeps delivering
        /// all five messages to this instance.
        /// </summary>
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<Object, ConfGroup>(this, "FormConfigGroupesInitCMD");
            MessagingCenter.Unsubscribe<Object, bool>(this, "FormConfigGroupesFormEnableStatusCMD");
            MessagingCenter.Unsubscribe<Object>(this, "FormConfigGroupesDataCMD");
            MessagingCenter.Unsubscribe<Object, ConfCentrale_Cst.E_ModeM2000>(this, "ModeCentraleCMD");
            MessagingCenter.Unsubscribe<ManageRelayVwMdl, Boolean>(this, "ManageRelayEcranFerme");

        }

            /// <summary>
            /// The button is enabled if any of name, enable flag, time range, both right flags or
            /// identifier type differs from the snapshot, or if the shared relay channels differ
            /// from the snapshot's first two _recepteurs entries. The snapshot must not be null and
            /// must have at least two _recepteurs entries.
            /// </summary>
            public void EnableDisableValidButton()
        {

            if ((SimpleVwMdl.groupTempSave._nom != _confGroup._nom) ||
                (SimpleVwMdl.groupTempSave._isGroupEnable != _confGroup._isGroupEnable) ||
                (SimpleVwMdl.groupTempSave._numPlageHoraire != _confGroup._numPlageHoraire) ||
                (SimpleVwMdl.groupTempSave._isPassdroitAntiPassBackTime != _confGroup._isPassdroitAntiPassBackTime)  ||
                 (SimpleVwMdl.groupTempSave._isPassdroitEntreeConditionnelle != _confGroup._isPassdroitEntreeConditionnelle)  ||
                  (SimpleVwMdl.groupTempSave._typeIdentifiant != _confGroup._typeIdentifiant) ||
                   (SimpleVwMdl.groupTempSave._recepteurs.ElementAt<ushort>(0) != SimpleVwMdl.canalRelais1) ||
                   (SimpleVwMdl.groupTempSave._recepteurs.ElementAt<ushort>(1) != SimpleVwMdl.canalRelais2)
) 
            {
                IsValidButtonEnabled = true;
            }
            else
            {
                IsValidButtonEnabled = false;
            }



        }

        /// <summary>
        /// The list always starts with the two fixed choices from FicLangue, followed by the names
        /// of enabled time ranges in configuration order; disabled ranges are skipped, so positions
        /// after the first two do not match indices in _plageHorairesList.
        /// </summary>
        public void SetListPlageHoraire()
        {
            List<string> listUtiliseeEnavant = new List<string>();

            listUtiliseeEnavant.Add(FicLangue.ChoixPlageHoraireFixeString[0]);
            listUtiliseeEnavant.Add(FicLangue.ChoixPlageHoraireFixeString[1]);
            foreach (PlageHoraire valItem in _currConfig._plageHorairesList)
            {

                    if (valItem._isEnable)
                    {
                        listUtiliseeEnavant.Add(valItem._nom);
                    }
    
            }
            ListPlagesHorairesDisponibles = listUtiliseeEnavant;
          

        }

        /// <summary>
        /// EMETTEUR offers the first MAX_CANAUX_EMETTEUR channel names, BADGE offers only entries
        /// 0, 5 and 6, and BADGE_EMETTEUR offers the first MAX_CANAUX_EMET_BADGE; any other type
        /// leaves the list empty. The byte loop counter requires both limits to stay below 256.
        /// </summary>
        public void SetListCanaux()
        {
            Byte i = 0;
            List<string> listUtiliseeEnavant = new List<string>();

            if (TypeGroupSelected == ConfGroup_Cst.E_TypeIdentifiant.EMETTEUR)
            {
                for (i = 0; i < ConfGroup_Cst.MAX_CANAUX_EMETTEUR; i++)
                {
                    listUtiliseeEnavant.Add(FicLangue.S_CanauxUtilisateurs[i]);
                }
            }
            else if (TypeGroupSelected == ConfGroup_Cst.E_TypeIdentifiant.BADGE)
            {
                listUtiliseeEnavant.Add(FicLangue.S_CanauxUtilisateurs[0]);
                listUtiliseeEnavant.Add(FicLangue.S_CanauxUtilisateurs[5]);
                listUtiliseeEnavant.Add(FicLangue.S_CanauxUtilisateurs[6]);
            }
            else if (TypeGroupSelected == ConfGroup_Cst.E_TypeIdentifiant.BADGE_EMETTEUR)
            {
                for (i = 0; i < ConfGroup_Cst.MAX_CANAUX_EMET_BADGE; i++)
                {
                    listUtiliseeEnavant.Add(FicLangue.S_CanauxUtilisateurs[i]);
                }
            }

            ListCanauxDisponibles = listUtiliseeEnavant;


        }

        /// <summary>
        /// Copies the localized type names into a new list, so the bound list is separate from the
        /// FicLangue source.
        /// </summary>
        public void SetListTypeGroupe()
        {

            List <string> listUtiliseeEnavant = new List<string>(FicLangue.S_TypeGroupString);
            ListTypeGroupDisponibles = listUtiliseeEnavant;
   

        }


    }
}
