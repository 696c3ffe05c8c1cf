/*
 * Backs a form for editing one central user: every bound property reads and writes straight into
 * the _utilisateurFormulaire record, so that record is the form's state. Another screen drives the
 * form only through MessagingCenter. One message loads a UserInfo into the properties, others set
 * the user number or enable the form, and a data request is answered with the record. Each edit
 * revalidates the inputs and broadcasts whether the add and update buttons should be enabled; the
 * update check compares the record with SimpleVwMdl.userTmpSave. The constructor's subscriptions
 * stay active until cleanUp is called.
 */
using m2000bt.Model;
using m2000bt.Model.Data;
using m2000bt.ViewModel._Base;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace m2000bt.ViewModel.FormulaireView
{
    public class FormCentralUserVwMdl : BaseConfCentralVwMdl
    {
        /// <summary>
        /// Validity flags read together by EnableDisableAddButton; the number flag is set true by
        /// any assignment to NumeroUser, while the two name flags follow the length checks.
        /// </summary>
        public bool _isNumeroUserOK = false;
        public bool _isNomUserOK = false;
        public bool _isPrenomUserOK = false;

        /// <summary>
        /// Record edited in place by the properties below and handed out by reference in answer to
        /// FormCentralUserDataCMD, so a receiver holding it sees later edits too.
        /// </summary>
        public UserInfo _utilisateurFormulaire = new UserInfo();

        public FormCentralUserVwMdl()
                        : base()
        {
            // Fills ListGroupsUser from the current configuration so the group list exists before
            // any user is loaded.
            SetListGroup();

            DateFinValiditeUser = DateTime.Now.ToLocalTime();

            // Default antipassback label until an init message picks one of the S_Question77
            // texts.
            textantipassbackUser = FicLangue.S_Question64;

            #region FromUserControleMaitreForm
            // Loads a user sent by the controlling form. IsPermanent is assigned after the first
            // date assignments, so the date is set again below with the new permanence in effect:
            // a permanent user gets the current time, otherwise its own end date.
            MessagingCenter.Subscribe<object, UserInfo>(this, "FormCentralUserInitCMD", (sender, arg) =>
            {
                NumeroUser = arg._numeroId.ToString();
                DateFinValiditeUser = arg._finValidite;
                NumIdxUser = arg._IndexMemoire;
                NumGroupUser = arg._numGroup;
                NomUser = arg._nom;
                PrenomUser = arg._prenom;
                IsPermanent = arg._isPermanent;

                if (arg._isPermanent)
                {
                    DateFinValiditeUser = DateTime.Now.ToLocalTime();
                }
                else
                {
                    DateFinValiditeUser = arg._finValidite;
                };

                // With antipassback on in the configuration, _recyclant picks the label: 1 and 2
                // select entries 1 and 2, any other value, 0 included, selects entry 0; with it
                // off the label is hidden and shows "-".
                if (_currConfig._generale._antipassback)
                {
                    IsVisibleAntipassbackUser = true;
                    switch (arg._recyclant)
                    {
                        case 1:
                            textantipassbackUser = FicLangue.S_Question77[1];
                            break;
                        case 2:
                            textantipassbackUser = FicLangue.S_Question77[2];
                            break;
                        default:
                            textantipassbackUser = FicLangue.S_Question77[0];
                            break;
                    };
                }
                else
                {
                    IsVisibleAntipassbackUser = false;
                    textantipassbackUser = "-";
                };
            });

            MessagingCenter.Subscribe<object>(this, "FormCentralUserDataCMD", (sender) =>
            {
                // Send infers this class as the sender type, so the requester must subscribe to
                // FormCentralUserDataRESULT with FormCentralUserVwMdl as sender type to receive
                // the record.
                MessagingCenter.Send(this, "FormCentralUserDataRESULT", _utilisateurFormulaire);
            });

            MessagingCenter.Subscribe<object, bool>(this, "FormCentralUserEnableStatusCMD", (sender, arg) =>
            {
                // Goes through the setter so EnableDatePicker recomputes the date controls
                // whenever the enabled state changes.
                IsFormulaireEnable = arg;
            });

            MessagingCenter.Subscribe<object, string>(this, "FormCentralUserNumeroIdChangedCMD", (sender,arg) => 
            {
                NumeroUser = arg;
            });

            #endregion FromUserControleMaitreForm
        }

        /// <summary>
        /// Each Unsubscribe must use the same generic arguments as its Subscribe in the
        /// constructor, or that handler stays registered.
        /// </summary>
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<object, UserInfo>(this, "FormCentralUserInitCMD");
            MessagingCenter.Unsubscribe<object, string>(this, "FormCentralUserNumeroIdChangedCMD");
            MessagingCenter.Unsubscribe<object, bool>(this, "FormCentralUserEnableStatusCMD");
            MessagingCenter.Unsubscribe<object>(this, "FormCentralUserDataCMD");
        }

        public string NumeroUser
        {
            // An empty entry is stored as 0, so it reads back as "0".
            get { return _utilisateurFormulaire._numeroId.ToString(); }
            set
            {
                if (value == "")
                {
                    _utilisateurFormulaire._numeroId = 0;
                }
                else
                {
                    // Convert.ToUInt32 throws on text that is not a whole number within uint
                    // range, for example "abc" or "-1".
                    _utilisateurFormulaire._numeroId = Convert.ToUInt32(value);
                };

                // Any accepted assignment, empty included, marks the number valid; the add button
                // state is not recomputed here, only on the next name or first-name edit.
                _isNumeroUserOK = true;

                RaisePropertyChanged("NumeroUser");
            }
        }

        public string NomUser
        {
            get { return _utilisateurFormulaire._nom; }
            set
            {
                // An empty name is stored and flagged invalid, then the length check below still
                // runs and sets the flag again from MIN_LEN_NOM.
                if (value == "")
                {
                    _isNomUserOK = false;
                    _utilisateurFormulaire._nom = value.ToUpper();
                    RaisePropertyChanged("NomUser");
                };

                // A length within MIN_LEN_NOM to MAX_LEN_NOM is stored after formatM2000nom; an
                // out-of-range length leaves the stored name unchanged and only clears the flag.
                if ((value.Length <= Model.Constantes.CentralUser_Cst.MAX_LEN_NOM) && (value.Length >= Model.Constantes.CentralUser_Cst.MIN_LEN_NOM))
                {
                    _isNomUserOK = true;
                    _utilisateurFormulaire._nom = FicLangue.formatM2000nom(value);
                    RaisePropertyChanged("NomUser");
                }
                else
                {
                    _isNomUserOK = false;
                };

                if (value.Length > Model.Constantes.CentralUser_Cst.MAX_LEN_NOM)
                {
                    value = value.Substring(0, Model.Constantes.CentralUser_Cst.MAX_LEN_NOM);
                };

                // Both button states are recomputed after every edit, whether or not the value was
                // stored.
                EnableDisableValidUpdateButton();
                EnableDisableAddButton();
            }
        }

        public string PrenomUser
        {
            get { return _utilisateurFormulaire._prenom; }
            set
            {
                // Same rules as NomUser, using the first-name limits MIN_LEN_PRENOM and
                // MAX_LEN_PRENOM.
                if (value == "")
                {
                    _isPrenomUserOK = false;
                    _utilisateurFormulaire._prenom = value.ToUpper();
                    RaisePropertyChanged("PrenomUser");
                };

                if ((value.Length <= Model.Constantes.CentralUser_Cst.MAX_LEN_PRENOM) && (value.Length >= Model.Constantes.CentralUser_Cst.MIN_LEN_PRENOM))
                {
                    _isPrenomUserOK = true;
                    _utilisateurFormulaire._prenom = FicLangue.formatM2000nom(value);
                    RaisePropertyChanged("PrenomUser");
                }
                else
                {
                    _isPrenomUserOK = false;
                };

                if (value.Length > Model.Constantes.CentralUser_Cst.MAX_LEN_PRENOM)
                {
                    value = value.Substring(0, Model.Constantes.CentralUser_Cst.MAX_LEN_PRENOM);
                };

                EnableDisableValidUpdateButton();
                EnableDisableAddButton();
            }
        }

        public ushort NumGroupUser
        {
            get { return _utilisateurFormulaire._numGroup; }
            set
            {
                if (_utilisateurFormulaire._numGroup != value)
                {
                    _utilisateurFormulaire._numGroup = value;
                    RaisePropertyChanged("NumGroupUser");
                };

                // Runs even when the group is unchanged, so the update button is re-evaluated on
                // every assignment.
                EnableDisableValidUpdateButton();
            }
        }

        /// <summary>
        /// Memory index carried in the record but not compared by testeUserDiferent, so changing it
        /// never enables the update button.
        /// </summary>
        public uint NumIdxUser
        {
            get { return _utilisateurFormulaire._IndexMemoire; }
            set
            {
                if (_utilisateurFormulaire._IndexMemoire != value)
                {
                    _utilisateurFormulaire._IndexMemoire = value;
                    RaisePropertyChanged("NumIdxUser");
                };
            }
        }

        public List<string> _listGroupsUser = null;
        public List<string> ListGroupsUser
        {
            get { return _listGroupsUser; }
            set
            {
                if (value != _listGroupsUser)
                {
                    _listGroupsUser = value;
                    RaisePropertyChanged("ListGroupsUser");
                };
            }
        }

        /// <summary>
        /// Builds a new list on each call, so the reference always differs and the property change
        /// is always raised; names keep the order of _confGroups.
        /// </summary>
        public void SetListGroup()
        {
            List<String> p = new List<string>();
            foreach (var item in _currConfig._groups._confGroups)
            {
                p.Add(item._nom);
            };

            ListGroupsUser = p;
        }

        public DateTime DateFinValiditeUser
        {
            get { return _utilisateurFormulaire._finValidite; }
            set
            {
                // While permanent, any assigned date is ignored and the current time is stored,
                // without refreshing the date controls; a non-permanent date is stored, announced
                // and refreshed only when it differs.
                if (IsPermanent)
                {
                    _utilisateurFormulaire._finValidite = DateTime.Now;
                    RaisePropertyChanged("DateFinValiditeUser");
                }
                else if (_utilisateurFormulaire._finValidite != value)
                {
                    _utilisateurFormulaire._finValidite = value;
                    RaisePropertyChanged("DateFinValiditeUser");
                    EnableDatePicker();
                }

                EnableDisableValidUpdateButton();
            }
        }

        private void EnableDisableAddButton()
        {
            // All three flags must be true to send true; for example, a valid number and name with
            // a first name longer than MAX_LEN_PRENOM sends false.
            if (_isNumeroUserOK && _isNomUserOK && _isPrenomUserOK)
            {
                MessagingCenter.Send(this, "FormCentralUserValidButtonCMD", true);
            }
            else
            {
                MessagingCenter.Send(this, "FormCentralUserValidButtonCMD", false);
            };
        }

        /// <summary>
        /// Returns true when the record differs from SimpleVwMdl.userTmpSave, or when either is
        /// null. The end date counts only for a non-permanent user: two permanent records with
        /// different dates compare equal, while a permanent and a non-permanent record differ
        /// through _isPermanent.
        /// </summary>
        public bool testeUserDiferent()
        {
            bool vRetour = false;
            if ((SimpleVwMdl.userTmpSave != null) && (_utilisateurFormulaire != null))
            {
                if (SimpleVwMdl.userTmpSave._nom != _utilisateurFormulaire._nom)
                {
                    vRetour = true;
                };

                if (SimpleVwMdl.userTmpSave._prenom != _utilisateurFormulaire._prenom)
                {
                    vRetour = true;
                };

                if (SimpleVwMdl.userTmpSave._numGroup != _utilisateurFormulaire._numGroup)
                {
                    vRetour = true;
                };

                if (SimpleVwMdl.userTmpSave._isPermanent != _utilisateurFormulaire._isPermanent)
                {
                    vRetour = true;
                };

                if (!_utilisateurFormulaire._isPermanent && SimpleVwMdl.userTmpSave._finValidite != _utilisateurFormulaire._finValidite)
                {
                    vRetour = true;
                };
            }
            else
            {
                vRetour = true;
            };
            return vRetour;
        }

        /// <summary>
        /// Broadcasts the result of testeUserDiferent as the update button state on every call.
        /// </summary>
        private void EnableDisableValidUpdateButton()
        {
            if (testeUserDiferent())
            {
                MessagingCenter.Send(this, "FormCentralUserValidUpdateButtonCMD", true);
            }
            else
            {
                MessagingCenter.Send(this, "FormCentralUserValidUpdateButtonCMD", false);
            };
        }

        private string _istextantipassbackUser { get; set; }
        public string textantipassbackUser
        {
            get { return _istextantipassbackUser; }
            set
            {
                if (_istextantipassbackUser != value)
                {
                    _istextantipassbackUser = value;
                    RaisePropertyChanged("textantipassbackUser");
                };
            }
        }

        private bool _isVisibleAntipassbackUser { get; set; }
        public bool IsVisibleAntipassbackUser
        {
            get { return _isVisibleAntipassbackUser; }
            set
            {
                if (_isVisibleAntipassbackUser != value)
                {
                    _isVisibleAntipassbackUser = value;
                    RaisePropertyChanged("IsVisibleAntipassbackUser");
                };
            }
        }

        private bool _isDatePermanent { get; set; }
        public bool IsDatePermanent
        {
            get { return _isDatePermanent; }
            set
            {
                // Called before the change test, so every assignment, even an unchanged one,
                // re-broadcasts the update button state; each EnableDatePicker run therefore
                // refreshes it.
                EnableDisableValidUpdateButton();

                if (_isDatePermanent != value)
                {
                    _isDatePermanent = value;
                    RaisePropertyChanged("IsDatePermanent");
                };
            }
        }

        private bool _isVisibleDatePermanent { get; set; }
        public bool IsVisibleDatePermanent
        {
            get { return _isVisibleDatePermanent; }
            set
            {
                if (IsVisibleDatePermanent != value)
                {
                    _isVisibleDatePermanent = value;
                    RaisePropertyChanged("IsVisibleDatePermanent");
                };
            }
        }


        /// <summary>
        /// Changing permanence refreshes the date controls; the update button is recomputed only
        /// indirectly, through IsDatePermanent inside EnableDatePicker.
        /// </summary>
        public bool IsPermanent
        {
            get { return _utilisateurFormulaire._isPermanent; }
            set
            {
                if (IsPermanent != value)
                {
                    _utilisateurFormulaire._isPermanent = value;
                    RaisePropertyChanged("IsPermanent");
                    EnableDatePicker();
                }
            }
        }

        private bool _isFormulaireEnable { get; set; }
        public bool IsFormulaireEnable
        {
            get { return _isFormulaireEnable; }
            set
            {
                if (_isFormulaireEnable != value)
                {
                    _isFormulaireEnable = value;
                    RaisePropertyChanged("IsFormulaireEnable");
                    EnableDatePicker();
                };
            }
        }

        /// <summary>
        /// With the form disabled, IsDatePermanent is false and visibility is the opposite of
        /// IsPermanent; with it enabled, both take the opposite of IsPermanent. For example,
        /// enabled and non-permanent gives true and true, enabled and permanent gives false and
        /// false.
        /// </summary>
        private void EnableDatePicker()
        {
            if (!IsFormulaireEnable)
            {
                IsDatePermanent = false;
                if (IsPermanent)
                {
                    IsVisibleDatePermanent = false;
                }
                else
                {
                    IsVisibleDatePermanent = true;
                };
            }
            else
            {
                if (IsPermanent)
                {
                    IsDatePermanent = false;
                    IsVisibleDatePermanent = false;
                }
                else
                {
                    IsDatePermanent = true;
                    IsVisibleDatePermanent = true;
                };
            };
        }
    }
}
