/*
 * Edits a working copy of the central's general settings, filled from _currConfig in the
 * constructor and returned by reference when another view sends FormConfigGeneraleDataCMD. The
 * name, mode and three switches are bound properties, and edits request saving through
 * ConfigCentralActiveSave. The switches send that request only after a one-second timer started by
 * the constructor has fired, the name only while FocusTeste holds true. The name length decides
 * IsValidButtonEnabled, whose changes are announced with FormConfigGeneraleValidButtonCMD, and
 * cleanUp removes the two subscriptions.
 */
using m2000bt.Model;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using System;
using m2000bt.ViewModel._Base;
using Xamarin.Forms;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace m2000bt.ViewModel.FormulaireView
{
    public class FormConfigGeneraleVwMdl : BaseConfCentralVwMdl
    {
        /// <summary>
        /// Separate instance from _currConfig._generale, so edits stay here until a receiver of
        /// FormConfigGeneraleDataRESULT takes them.
        /// </summary>
        private ConfGenerale _confGenerale = new ConfGenerale();

        public string ModeCentrale
        {
            get { return _confGenerale._modeCentrale.ModeString; }
            set
            {
                _confGenerale._modeCentrale.ModeString = value;
                RaisePropertyChanged("ModeCentrale");
            }
        }

        /// <summary>
        /// False for about the first second after construction, so switch assignments made by the
        /// constructor do not request a save.
        /// </summary>
        bool SendStatusFlag = false;

        private bool _isFocusTeste { get; set; }
        public bool FocusTeste
        {
            get { return _isFocusTeste; }
            set
            {
                if (value != _isFocusTeste)
                {
                    _isFocusTeste = value;
                };
                
                // Requests a save on every assignment of true, even a repeated one.
                if (_isFocusTeste)
                {
                    MessagingCenter.Send<object>(this, "ConfigCentralActiveSave");
                };
                RaisePropertyChanged("FocusTeste");
            }
        }

        public String NomCentrale
        {
            get { return _confGenerale._nom; }
            set
            {
                // A name up to MAX_LEN_NOM is stored through formatM2000nom and enables
                // validation, while a longer one keeps the previous name and disables it. An empty
                // name is stored but still disables validation: "" passes this test and is turned
                // off by the next one.
                if (value.Length <= Model.Constantes.ConfCentrale_Cst.MAX_LEN_NOM)
                {
                    IsValidButtonEnabled = true;
                    _confGenerale._nom = FicLangue.formatM2000nom(value);
                }
                else
                {
                    IsValidButtonEnabled = false;
                }

                if (value.Length == 0)
                {
                    IsValidButtonEnabled = false;
                }

                if (value.Length > Model.Constantes.ConfCentrale_Cst.MAX_LEN_NOM)
                {
                    value = value.Substring(0, Model.Constantes.ConfCentrale_Cst.MAX_LEN_NOM);
                };

                if (_isFocusTeste)
                {
                    MessagingCenter.Send<object>(this, "ConfigCentralActiveSave");
                };

                RaisePropertyChanged("NomCentrale");
            }
        }

        private bool _isValidButtonEnabled { get; set; }
        public bool IsValidButtonEnabled
        {
            get { return _isValidButtonEnabled; }
            set
            {
                if (_isValidButtonEnabled != value)
                {
                    _isValidButtonEnabled = value;
                    RaisePropertyChanged("IsValidButtonEnabled");
                    // Sent only on an actual change and carries no value; the new state is read
                    // from IsValidButtonEnabled.
                    MessagingCenter.Send(this, "FormConfigGeneraleValidButtonCMD");
                };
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
                };
            }
        }

        private bool _isChoixModeEnable { get; set; }
        public bool IsChoixModeEnable
        {
            get { return _isChoixModeEnable; }
            set
            {
                if (_isChoixModeEnable != value)
                {
                    _isChoixModeEnable = value;
                    RaisePropertyChanged("IsChoixModeEnable");
                };
            }
        }

        public bool SwitcheHeureEte
        {
            get { return _confGenerale._heureete; }
            set
            {
                if (value != _confGenerale._heureete)
                {
                    _confGenerale._heureete = value;
                };

                if (SendStatusFlag)
                {
                    MessagingCenter.Send<object>(this, "ConfigCentralActiveSave");
                };

                RaisePropertyChanged("SwitcheHeureEte");
            }
        }
      
        public bool SwitcheTelecomandeCrypto
        {
            get { return _confGenerale._uniquementcrypto; }
            set
            {
                if (value != _confGenerale._uniquementcrypto)
                {
                    _confGenerale._uniquementcrypto = value;
                };

                if (SendStatusFlag)
                {
                    MessagingCenter.Send<object>(this, "ConfigCentralActiveSave");
                };

                RaisePropertyChanged("SwitcheTelecomandeCrypto");
            }
        }

        public bool SwitcheAntiPassBack
        {
            get { return _confGenerale._antipassback; }
            set
            {
                if (value != _confGenerale._antipassback)
                {
                    _confGenerale._antipassback = value;
                };

                if (SendStatusFlag)
                {
                    MessagingCenter.Send<object>(this, "ConfigCentralActiveSave");
                };

                RaisePropertyChanged("SwitcheAntiPassBack");
            }
        }

        public FormConfigGeneraleVwMdl()
                    : base()
        {
            IsChoixModeEnable = false;

            // Going through the setter validates the loaded name and sets IsValidButtonEnabled;
            // FocusTeste is still false here, so no save is requested.
            NomCentrale = _currConfig._generale._nom;

            ModeCentrale = _currConfig._generale._modeCentrale.ModeString;
            // These two fields have no bound property and are copied as they are, so they return
            // unchanged in the data result.
            _confGenerale._antipassbacktime = _currConfig._generale._antipassbacktime;
            _confGenerale._heureete_timeshift = _currConfig._generale._heureete_timeshift;

            // Only true values are pushed through the switch setters; SendStatusFlag is still
            // false, so they raise property changes without requesting a save.
            if (_currConfig._generale._heureete)
            {
                SwitcheHeureEte = true;
            };
            if(_currConfig._generale._antipassback)
            {
                SwitcheAntiPassBack = true;
            };
            if(_currConfig._generale._uniquementcrypto)
            {
                SwitcheTelecomandeCrypto = true;
            };
            
            MessagingCenter.Subscribe<object>(this, "FormConfigGeneraleDataCMD", (sender) =>
            {
                MessagingCenter.Send(this, "FormConfigGeneraleDataRESULT", _confGenerale);
            });
            MessagingCenter.Subscribe<object, bool>(this, "FormConfigGeneraleFormEnableStatusCMD", (sender, arg) =>
            {
                IsFormulaireEnable = arg;
            });

            // Returning false stops the timer after its first tick, so the flag flips once, one
            // second later, on the UI thread.
            Device.StartTimer(TimeSpan.FromSeconds(1d), () =>
            {
                SendStatusFlag = true;
                return false;
            });
        }

        /// <summary>
        /// Each Unsubscribe matches the generic arguments of its Subscribe in the constructor;
        /// afterwards the form ignores data and enable requests.
        /// </summary>
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<object, bool>(this, "FormConfigGeneraleFormEnableStatusCMD");
            MessagingCenter.Unsubscribe<object>(this, "FormConfigGeneraleDataCMD");
        }
    }
}
