/*
 * Runs the wizard step for the first time-slot schedule of the central unit, working with the
 * time-slot form view model through MessagingCenter. The constructor loads entry 0 of the shared
 * schedule list into _PlageHoraire, selects its display mode and unlocks the form. Changing the
 * display mode broadcasts the matching view mode to the form. Validation asks the form for its
 * data and waits for the answer, then sends it over BLE under SET_PLAGE_HORAIRE. Once the central
 * has not refused it, the schedule is stored back into the shared list and the relay step opens.
 */
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.Model.ObjetModifie;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.View.Wizard;
using m2000bt.ViewModel.FormulaireView;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using m2000bt.Model;
using m2000bt.ViewModel._Base;

namespace m2000bt.ViewModel.Wizard
{
    public class WizardConfigPlageHoraireVwMdl : BaseConfCentralVwMdl
    {
        #region VARIABLE
        /// <summary>
        /// Working schedule: first filled from entry 0 of the shared list, then replaced by the
        /// object the form returns in FormConfigPlageHoraireDataRESULT.
        /// </summary>
        public PlageHoraire _PlageHoraire;

        private int _modeAffichagePlageHoraire;
        private List<string> _listOptionAffichagePlageHoraire;
        /// <summary>
        /// Raised by the DataRESULT handler; ValiderConfigPlageHoraire waits on it before
        /// serializing _PlageHoraire.
        /// </summary>
        private bool _isFormConfigPlageHoraireReceived = false;
        #endregion

        #region BINDING VALEUR
        public ICommand EditCommand { get; private set; }
        public ICommand ValidCommand { get; private set; }

        bool _isFormulaireEnable { get; set; }
        /// <summary>
        /// There is no change check here, so every assignment raises PropertyChanged and resends
        /// the enable state to the form, even for an unchanged value.
        /// </summary>
        public bool IsFormulaireEnable
        {
            get { return _isFormulaireEnable; }
            set
            {
                _isFormulaireEnable = value;
                RaisePropertyChanged("IsFormulaireEnable");

                // Envoi INFO sessionBle à formPlageHoraire
                MessagingCenter.Send<object, bool>(this, "FormConfigPlageHoraireFormEnableStatusCMD", IsFormulaireEnable);
            }
        }

        /// <summary>
        /// Index chosen in the mode list: 0 sends INDEPENDENT, 1 SEMAINE_COURTE and 2
        /// SEMAINE_LONGUE to the form; any other index is stored and notified but sends no view
        /// mode.
        /// </summary>
        public int ModeAffichagePlageHoraire
        {
            get { return _modeAffichagePlageHoraire; }
            set
            {
                if (_modeAffichagePlageHoraire != value)
                {
                    _modeAffichagePlageHoraire = value;
                    RaisePropertyChanged("ModeAffichagePlageHoraire");

                    //MAJ de la nouvelle plage Affichée
                    if (_modeAffichagePlageHoraire == 0)
                    {
                        // Initiation mode de vue
                        MessagingCenter.Send<object, PlgHoraire_Cst.E_modeAffPlage>(this, "FormConfigPlageHoraireAffichageCMD",
                                PlgHoraire_Cst.E_modeAffPlage.INDEPENDENT);
                    }
                    else if (_modeAffichagePlageHoraire == 1)
                    {
                        // Initiation mode de vue
                        MessagingCenter.Send<object, PlgHoraire_Cst.E_modeAffPlage>(this, "FormConfigPlageHoraireAffichageCMD",
                                PlgHoraire_Cst.E_modeAffPlage.SEMAINE_COURTE);
                    }
                    else if (_modeAffichagePlageHoraire == 2)
                    {
                        // Initiation mode de vue
                        MessagingCenter.Send<object, PlgHoraire_Cst.E_modeAffPlage>(this, "FormConfigPlageHoraireAffichageCMD",
                                PlgHoraire_Cst.E_modeAffPlage.SEMAINE_LONGUE);
                    }
                }
            }
        }

        public List<string> ListOptionAffichagePlageHoraire
        {
            get { return _listOptionAffichagePlageHoraire; }
            set
            {
                if (value != _listOptionAffichagePlageHoraire)
                {
                    _listOptionAffichagePlageHoraire = value;
                    RaisePropertyChanged("ListOptionAffichagePlageHoraire");
                }
            }
        }
        #endregion

        public WizardConfigPlageHoraireVwMdl(INavigation nav)
        {
            _navigation = nav;

            // The option order from the language file must match the indices 0, 1 and 2 handled by
            // ModeAffichagePlageHoraire. The number message that follows reaches only forms
            // already subscribed.
            ListOptionAffichagePlageHoraire = new List<string>(FicLangue.S_ModeAffichagePlageHoraireAllString);

            // Initiation mode de vue
            MessagingCenter.Send<object, byte>(this, "FormConfigPlageHoraireFormNumeroPlageCMD", (byte)1);

            // Needs at least one entry in _plageHorairesList; the working schedule is filled from
            // entry 0 through copyFrom, and that same slot is replaced on validation.
            _PlageHoraire = new PlageHoraire();
            _PlageHoraire.copyFrom(_currConfig._plageHorairesList.ElementAt(0));

            // Because _modeAffichagePlageHoraire starts at 0, a stored mode of 0 fails the
            // setter's change check and sends no view mode, while 1 or 2 sends SEMAINE_COURTE or
            // SEMAINE_LONGUE.
            ModeAffichagePlageHoraire = _PlageHoraire._typeAffichagePlageHoraire;

            // The form is unlocked at once instead of waiting for an edit action.
            IsFormulaireEnable = true;

            ValidCommand = new Command(async () =>
            {
                //Lancement commande validation des données
                //Envoi des données de conf a la Centrale
                await ValiderConfigPlageHoraire();
            });

            // The form's answer replaces _PlageHoraire with the object it sends and marks the data
            // as received.
            MessagingCenter.Subscribe<FormConfigPlageHoraireVwMdl, PlageHoraire>
                (this, "FormConfigPlageHoraireDataRESULT", (sender, arg) => 
            { _PlageHoraire = arg; _isFormConfigPlageHoraireReceived = true; });
        }

        #region CLOSE PAGE
        public void cleanUp()
        {
            // Releases the single subscription taken in the constructor, so the handler stops
            // updating this instance once the page closes.
            MessagingCenter.Unsubscribe<FormConfigPlageHoraireVwMdl, PlageHoraire>(this, "FormConfigPlageHoraireDataRESULT");
        }
        #endregion


        #region METHODS EDIT/VALID
        /// <summary>
        /// Methodes envoie de la config a la centrale 
        /// </summary>
        public async Task ValiderConfigPlageHoraire()
        {
            if (!isCommandBusy)
            {
                // isCommandBusy is shared by all view models. After the data request, the loop
                // below spins without awaiting until the DataRESULT handler sets the received
                // flag.
                isCommandBusy = true;
                // transfer information sessionBle du formulaire 
                MessagingCenter.Send<object>(this, "FormConfigPlageHoraireDataCMD");
                while (!_isFormConfigPlageHoraireReceived) ;

                try
                {
                    var plageData = new List<byte>();
                    // The payload is a leading byte 1, the same number announced to the form in
                    // the constructor, followed by the serialized schedule.
                    plageData.Add(1);
                    plageData.AddRange(_PlageHoraire.ToByte());
                    var encapsulatedData = new List<byte>();
                    ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_PLAGE_HORAIRE, plageData, encapsulatedData);
                    var ack02 = await _sessionBle.SendZenvinixDataOverBle(encapsulatedData);
                    // Only the first byte of the answer is compared to NACK; on refusal an alert
                    // is shown, the busy flag is freed, and nothing is stored or navigated.
                    if (ack02.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        await Application.Current.MainPage.DisplayAlert("ERREUR CONNECTIVITE CENTRALE", "ERREUR DE CONFIGURATION DE LA CENTRALE", "OK");
                        isCommandBusy = false;
                        return;
                    }

                    // The shared list is updated only after the central accepted the schedule, so
                    // slot 0 matches what was sent.
                    _currConfig._plageHorairesList.ReplaceAt(0, _PlageHoraire);
                    await this._navigation.PushAsync(new WizardConfigRelayVw());
                }
                catch (Exception ) 
                { 
                }

                // Any exception in the exchange is dropped without a message, and the busy flag is
                // cleared here after success or failure.
                isCommandBusy = false;
            }
        }
        #endregion
    }
}
