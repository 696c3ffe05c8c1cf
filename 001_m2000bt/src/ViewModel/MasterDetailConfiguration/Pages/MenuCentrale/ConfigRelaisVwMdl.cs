/*
 * Edits and saves the configuration of four relays on the connected central unit. It works with a
 * relay form view model through MessagingCenter. On save it asks the form for its data, waits for
 * the reply, applies the three-part timer values from the base class to each relay, encodes the
 * result and sends it over Bluetooth. A positive reply copies the relays into the shared current
 * configuration and the displayed list. A NACK or any exception shows an error alert instead. The
 * constructor's subscriptions remain until cleanUp is called.
 */
using m2000bt.Model;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.ObjetModifie;
using m2000bt.ViewModel.FormulaireView;
using m2000bt.ViewModel._Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale
{
    namespace GestionConfigCentrale
    {
        class ConfigRelaisVwMdl : BaseConfCentralVwMdl
        {
            /// <summary>
            /// EditCommand switches the form between editable and locked; ValidCommand saves.
            /// </summary>
            public ICommand EditCommand { get; private set; }
            public ICommand ValidCommand { get; private set; }
            private bool _isValidButtonEnabled;
            /// <summary>
            /// Set by the form's data reply; ValiderConfigRelay waits on it before reading _relais.
            /// </summary>
            private bool _isFormConfigRelayReceived = false;

            private bool _isFormulaireEnable { get; set; }

            /// <summary>
            /// Each real change is also broadcast so the form can lock or unlock its fields.
            /// Setting the same value again sends nothing.
            /// </summary>
            public bool IsFormulaireEnable
            {
                set
                {
                    if (_isFormulaireEnable != value)
                    {
                        _isFormulaireEnable = value;
                        RaisePropertyChanged("IsFormulaireEnable");
                        MessagingCenter.Send<object, bool>(this, "FormConfigRelayFormEnableStatusCMD", IsFormulaireEnable);
                    }
                }
                get
                {
                    return _isFormulaireEnable;
                }
            }
            public bool IsValidButtonEnabled
            {
                set
                {
                    if (_isValidButtonEnabled != value)
                    {
                        _isValidButtonEnabled = value;
                        RaisePropertyChanged("IsValidButtonEnabled");
                    }
                }
                get
                {
                    return _isValidButtonEnabled;
                }
            }

            /// <summary>
            /// Working copy, filled from the form's reply and sent to the unit. It is copied into
            /// the shared configuration only after a successful send.
            /// </summary>
            ConfAllRelais _relais = new ConfAllRelais();

            public ConfigRelaisVwMdl(INavigation nav) : base()
            {
                _navigation = nav;
                IsFormulaireEnable = true;
                IsValidButtonEnabled = true;
                EditCommand = new Command(async () => { await EditerConfigRelay(); });
                ValidCommand = new Command(async () => { await ValiderConfigRelay(); });
                // Tells listeners which mode the unit is in, so the form can adapt to it.
                MessagingCenter.Send<object, ConfCentrale_Cst.E_ModeM2000>(this, "ModeCentraleCMD", _currConfig._generale._modeCentrale.ModeEnum);

                // Lets the form switch the save button on or off.
                MessagingCenter.Subscribe<object, bool>(this, "FormConfigRelayActiveSave", (sender, arg) =>
                {
                    IsValidButtonEnabled = arg;
                });
                // The form's reply replaces the whole relay list and releases the wait in
                // ValiderConfigRelay.
                MessagingCenter.Subscribe<FormConfigRelayVwMdl, MList<ConfRelais>>(this, "FormConfigRelayDataRESULT", (sender, arg) =>
                {
                    _relais._confRelais =  arg;
                    _isFormConfigRelayReceived = true;
                }, null);
            }

            /// <summary>
            /// Removes the two subscriptions made in the constructor; a new instance subscribes
            /// again.
            /// </summary>
            public void cleanUp()
            {
                MessagingCenter.Unsubscribe<FormConfigRelayVwMdl, MList<ConfRelais>>(this, "FormConfigRelayDataRESULT");
                MessagingCenter.Unsubscribe<object, bool>(this, "FormConfigRelayActiveSave");
            }

            /// <summary>
            /// Flips IsFormulaireEnable, which also broadcasts the new state to the form. The
            /// one-millisecond delay only gives the method something to await.
            /// </summary>
            public async Task EditerConfigRelay()
            {

                if (!isCommandBusy)
                {
                    isCommandBusy = true;
                    if (IsFormulaireEnable)
                    {
                        IsFormulaireEnable = false;
                    }
                    else
                    {
                        IsFormulaireEnable = true;
                    }

                    await Task.Delay(1);
                    isCommandBusy = false;
                }
            }

            /// <summary>
            /// Reads the relay at the given index. An index past the end of the list throws, and
            /// the save's catch handles it.
            /// </summary>
            private void print_debug(int ntemp)
            {
                ConfRelais temp_deb = _relais._confRelais.ElementAt(ntemp);
            }

            /// <summary>
            /// Guarded by isCommandBusy, so a second tap during a save is ignored.
            /// </summary>
            public async Task ValiderConfigRelay()
            {
                if (!isCommandBusy)
                {
                    isCommandBusy = true;
                    // Asks the form for its data, then loops until the form's reply has set
                    // _isFormConfigRelayReceived.
                    MessagingCenter.Send<object>(this, "FormConfigRelayDataCMD");
                    while (_isFormConfigRelayReceived != true)
                    {
                    }

                    try
                    {
                        // Each of the four relays takes its timer from its base-class array, read
                        // as hours, minutes and seconds; for example {0, 1, 30} gives 00:01:30.
                        // Each relay is taken out, changed and put back with ReplaceAt.
                        ConfRelais temp1 = _relais._confRelais.ElementAt(0);
                        temp1._tempoRelais = new TimeSpan(Relay1TmpInt[0], Relay1TmpInt[1], Relay1TmpInt[2]);
                        _relais._confRelais.ReplaceAt(0, temp1);

                        ConfRelais temp2 = _relais._confRelais.ElementAt(1);
                        temp2._tempoRelais = new TimeSpan(Relay2TmpInt[0], Relay2TmpInt[1], Relay2TmpInt[2]);
                        _relais._confRelais.ReplaceAt(1, temp2);

                        ConfRelais temp3 = _relais._confRelais.ElementAt(2);
                        temp3._tempoRelais = new TimeSpan(Relay3TmpInt[0], Relay3TmpInt[1], Relay3TmpInt[2]);
                        _relais._confRelais.ReplaceAt(2, temp3);

                        ConfRelais temp4 = _relais._confRelais.ElementAt(3);
                        temp4._tempoRelais = new TimeSpan(Relay4TmpInt[0], Relay4TmpInt[1], Relay4TmpInt[2]);
                        _relais._confRelais.ReplaceAt(3, temp4);

                        // The relay data is serialized according to the unit's current mode, then
                        // wrapped into a SET_CONFIG_RELAY frame that is written into payload.
                        List<byte> datasent = _relais.ToByte(_currConfig._generale._modeCentrale);
                        List<byte> payload = new List<byte>();

                        print_debug(0);
                        print_debug(1);

                        Model.Communication.ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_CONFIG_RELAY, datasent, payload);

                        // Only the first byte of the reply is checked; CMD_NACK there means the
                        // unit refused the configuration.
                        if (((await _sessionBle.SendZenvinixDataOverBle(payload)).ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK))
                        {
                            await Application.Current.MainPage.DisplayAlert("ERREUR CONNECTIVITE CENTRALE", "ERREUR DE CONFIGURATION DES RELAIS", "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_ConfigurationSauvegarde, FicLangue.S_OK);
                            
                            // Each of the four relays is cloned into the shared current
                            // configuration and into the displayed RelaisConf list, at the same
                            // index.
                            for (ushort it =0; it<4; it++)
                            {
                                _currConfig._relais._confRelais.ReplaceAt(it, FuncStatic.Clone(_relais._confRelais.ElementAt(it)));
                                RelaisConf.ReplaceAt(it, FuncStatic.Clone(_relais._confRelais.ElementAt(it)));
                            }
                        }

                    }
                    catch (Exception)
                    { await Application.Current.MainPage.DisplayAlert("ERREUR CONNECTIVITE CENTRALE", "ERREUR DE CONFIGURATION DES RELAIS", "OK"); }
                    // The save button stays disabled after every attempt, success or failure,
                    // until the form enables it again through FormConfigRelayActiveSave.
                    isCommandBusy = false;
                    IsValidButtonEnabled = false;
                }
            }
        }
    }
}
