using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.View.Wizard;
using m2000bt.ViewModel.FormulaireView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using m2000bt.Model.ObjetModifie;
using m2000bt.ViewModel._Base;
using Xamarin.Forms;
using m2000bt.Model.Interface;
using m2000bt.View._Base;

namespace m2000bt.ViewModel.Wizard
{
    /// <summary>
    /// Relay step of the wizard. It gathers the relay list from FormConfigRelayVwMdl, adds timings
    /// from the static SimpleVwMdl arrays, sends SET_CONFIG_RELAY, and opens the group step on
    /// success.
    /// </summary>
    public class WizardConfigRelayVwMdl : BaseConfCentralVwMdl
    {
        #region Attributs

        /// <summary>
        /// This is only ever set to true, by the FormConfigRelayDataRESULT handler.
        /// </summary>
        private bool _isFormConfigRelayReceived;

        /// <summary>
        /// Commande Edit
        /// </summary>
        public ICommand EditCommand { private set; get; }
        /// <summary>
        /// Commande Valider
        /// </summary>
        public ICommand ValidCommand { private set; get; }

        #region Formulaire (enable disable etc)

        /// <summary>
        /// Propriete du formulaire enable/disable pour les donnees
        /// </summary>
        bool _isFormulaireEnable { get; set; }
        /// <summary>
        /// Formulaire enable/disable pour les donnees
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
        #endregion

        /// <summary>
        /// Donnees relais
        /// </summary>
        private ConfAllRelais _relais = new ConfAllRelais();

        #endregion

        #region Constructeurs

        /// <summary>
        /// Constructeur principal
        /// </summary>
        public WizardConfigRelayVwMdl(INavigation nav)
        {
            _navigation = nav;

            //Formulaire
            IsFormulaireEnable = false;

            ///Gestion des commandes
            EditCommand = new Command(async () => await EditerConfigRelay());
            ValidCommand = new Command(async () => await ValiderConfigRelay());

            //Pour la gestion de l'affichage
            MessagingCenter.Send<object, ConfCentrale_Cst.E_ModeM2000>(this, "ModeCentraleCMD", _currConfig._generale._modeCentrale.ModeEnum);

            #region Souscription aux messages de l'affichage de la vue

            /// Message pour le retour de configuration des relais de la centrale
            MessagingCenter.Subscribe<FormConfigRelayVwMdl, MList<ConfRelais>>(
                this, "FormConfigRelayDataRESULT", (sender, arg) =>
                {
                    // This replaces the whole relay list with the form's list. That list needs at
                    // least four entries for the timing assignments in ValiderConfigRelay.
                    _relais._confRelais = arg;
                    _isFormConfigRelayReceived = true;
                });

            #endregion
        }

        //Fonction qui supprime les messages (equiavlent de destructeur) a utiliser le souscription, cela evitera les multiples souscription
        //Quand on rechargera le viewModel
        public void cleanUp()
        {
            // Without this call, the subscription outlives the page and a reloaded view model
            // would subscribe a second time.
            MessagingCenter.Unsubscribe<FormConfigRelayVwMdl, MList<ConfRelais>>(this, "FormConfigRelayDataRESULT");
        }

        #endregion

        #region Commandes

        /// <summary>
        /// Editer les configurations du relais
        /// </summary>
        public async Task EditerConfigRelay()
        {
            // This is the same static flag that the other view models test as isCommandBusy.
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;

                // Edit toggles the form here, whereas the group step only enables it.
                if (IsFormulaireEnable)
                {
                    IsFormulaireEnable = false;
                }
                else
                    IsFormulaireEnable = true;

                await Task.Delay(1);

                SimpleVwMdl.isCommandBusy = false;
            }
        }

        /// <summary>
        /// Valider les configurations du relais
        /// </summary>
        public async Task ValiderConfigRelay()
        {
            if (SimpleVwMdl.isCommandBusy == false)
            {
                SimpleVwMdl.isCommandBusy = true;

                ///On recupere l'ensemble des donnees du formulaire de relais
                MessagingCenter.Send<object>(this, "FormConfigRelayDataCMD");
                ///Le temps que l'on recupere les donnees, pour eviter un send avec les donnees pas a jour
                do { } while (_isFormConfigRelayReceived == false);

                try
                {
                    // Each TimeSpan takes hours, minutes and seconds from indices 0, 1 and 2.
                    // Values past 59 carry over: {0,90,0} gives 1 h 30 min.
                    _relais._confRelais.ElementAt(0)._tempoRelais = new TimeSpan(SimpleVwMdl.Relay1TmpInt[0], SimpleVwMdl.Relay1TmpInt[1], SimpleVwMdl.Relay1TmpInt[2]);
                    _relais._confRelais.ElementAt(1)._tempoRelais = new TimeSpan(SimpleVwMdl.Relay2TmpInt[0], SimpleVwMdl.Relay2TmpInt[1], SimpleVwMdl.Relay2TmpInt[2]);
                    _relais._confRelais.ElementAt(2)._tempoRelais = new TimeSpan(SimpleVwMdl.Relay3TmpInt[0], SimpleVwMdl.Relay3TmpInt[1], SimpleVwMdl.Relay3TmpInt[2]);
                    _relais._confRelais.ElementAt(3)._tempoRelais = new TimeSpan(SimpleVwMdl.Relay4TmpInt[0], SimpleVwMdl.Relay4TmpInt[1], SimpleVwMdl.Relay4TmpInt[2]);
                    ///Preparation de la trame de configuration des relais
                    var configInfoBytes = _relais.ToByte(_currConfig._generale._modeCentrale);
                    var commandeZenvinix = new List<byte>();
                    ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_CONFIG_RELAY, configInfoBytes, commandeZenvinix);

                    ///Envoi de la trame
                    var ret = await _sessionBle.SendZenvinixDataOverBle(commandeZenvinix);

                    ///On exececute le code adapte
                    switch (ret.ElementAt(0))
                    {
                        ///Code d'erreur de connectivite
                        case ProtocolZenvinix_Cst.CMD_NACK://Erreur
                            await Application.Current.MainPage.DisplayAlert(
                                    "ERREUR CONNECTIVITE CENTRALE",
                                    "ERREUR DE CONFIGURATION DES RELAIS",
                                    "OK");
                            break;
                        default:
                            await _navigation.PushAsync(new WizardConfigGroupesVw());
                            break;
                    }
                }catch(Exception) { await Application.Current.MainPage.DisplayAlert("ERREUR CONNECTIVITE CENTRALE", "ERREUR DE CONFIGURATION DES RELAIS", "OK"); }

                // This is reached on both success and NACK, because the NACK case uses break
                // rather than return.
                SimpleVwMdl.isCommandBusy = false;
            }
        }

        #endregion
    }
}
