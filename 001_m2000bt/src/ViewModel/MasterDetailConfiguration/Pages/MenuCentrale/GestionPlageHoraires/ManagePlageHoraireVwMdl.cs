/*
 * Edits one time slot of the central unit's configuration and sends it to the unit over BLE. The
 * constructor loads the slot and uses MessagingCenter to pass its number, display mode and enabled
 * state to the form view model. The form answers with the edited slot and with whether the
 * validate button should show. Validation asks the form for its data and waits for the reply. It
 * then checks the slot against the groups and sends it; once the unit accepts, it stores the slot
 * back in the configuration and closes the page. cleanUp must be called to drop both
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using m2000bt.Model;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.View.MasterDetailConfiguration.Pages;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes;
using m2000bt.ViewModel._Base;
using m2000bt.ViewModel.FormulaireView;
using Xamarin.Forms;


namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires
{
    public class ManagePlageHoraireVwMdl : BaseConfCentralVwMdl
    {       
        public ICommand ValidCommand { get; private set; }
        private bool _isButtonValidVisible { get; set; }
        public bool IsButtonValidVisible { get { return _isButtonValidVisible; } set { _isButtonValidVisible = value; RaisePropertyChanged("IsButtonValidVisible"); } }
        private bool _isFormulaireEnable { get; set; }
        /// <summary>
        /// Every set, even to the same value, also tells the form to enable or disable its fields.
        /// </summary>
        public bool IsFormulaireEnable { get { return _isFormulaireEnable; } set { _isFormulaireEnable = value; RaisePropertyChanged("IsFormulaireEnable"); MessagingCenter.Send<object, bool>(this, "FormConfigPlageHoraireFormEnableStatusCMD", IsFormulaireEnable); } }
        public EventHandler modeViewHandler;
        /// <summary>
        /// Set by the form's data reply; validation waits on it before using _PlageHoraire.
        /// </summary>
        private bool _isDataPlageHoraireReceived;
       
       
        private ConfGenerale _confGenerale= new ConfGenerale();
        private int _modeAffichagePlageHoraire;
        public int ModeAffichagePlageHoraire
        {
            get { return _modeAffichagePlageHoraire; }
            // Maps 0, 1 and 2 to the independent, short-week and long-week display modes and
            // forwards the mode to the form. Other values are stored without a message, and
            // setting the current value sends nothing.
            set
            {
                if (_modeAffichagePlageHoraire != value)
                {
                    _modeAffichagePlageHoraire = value;
                    RaisePropertyChanged("ModeAffichagePlageHoraire");
                    
                    if (_modeAffichagePlageHoraire == 0)
                    {
                        MessagingCenter.Send<object, PlgHoraire_Cst.E_modeAffPlage>(this, "FormConfigPlageHoraireAffichageCMD", PlgHoraire_Cst.E_modeAffPlage.INDEPENDENT);
                    }
                    else if (_modeAffichagePlageHoraire == 1)
                    {
                        MessagingCenter.Send<object, PlgHoraire_Cst.E_modeAffPlage>(this, "FormConfigPlageHoraireAffichageCMD", PlgHoraire_Cst.E_modeAffPlage.SEMAINE_COURTE);
                    }
                    else if (_modeAffichagePlageHoraire == 2)
                    {
                        MessagingCenter.Send<object, PlgHoraire_Cst.E_modeAffPlage>(this, "FormConfigPlageHoraireAffichageCMD", PlgHoraire_Cst.E_modeAffPlage.SEMAINE_LONGUE);
                    }

                }
            }
        }

        private List<string> _listOptionAffichagePlageHoraire;
        public List<string> ListOptionAffichagePlageHoraire
        {
            get
            {
                return _listOptionAffichagePlageHoraire;
            }
            set
            {
                if (value != _listOptionAffichagePlageHoraire)
                {
                    _listOptionAffichagePlageHoraire = value;
                    RaisePropertyChanged("ListOptionAffichagePlageHoraire");
                    
                }
            }
        }

        private PlageHoraire _PlageHoraire = new PlageHoraire();


        /// <summary>
        /// numPlageHoraire counts from 1: slot 1 is element 0 of the list, and 0 makes ElementAt
        /// throw.
        /// </summary>
        public ManagePlageHoraireVwMdl(INavigation nav, byte numPlageHoraire)
        {

            _navigation = nav;

            ListOptionAffichagePlageHoraire = new List<string> (FicLangue.S_ModeAffichagePlageHoraireAllString);

            _PlageHoraire = new PlageHoraire();

            // The stored slot in the list is replaced only after the unit accepts the change.
            _PlageHoraire.copyFrom(_currConfig._plageHorairesList.ElementAt(numPlageHoraire - 1));

            MessagingCenter.Send<object, byte>(this, "FormConfigPlageHoraireFormNumeroPlageCMD", numPlageHoraire);
            
           
            // The field starts at 0, so a stored mode of 0 leaves the setter idle and no mode
            // message is sent.
            ModeAffichagePlageHoraire = _PlageHoraire._typeAffichagePlageHoraire;
            
            IsFormulaireEnable = true;

            ValidCommand = new Xamarin.Forms.Command(async () => await ValiderConfigPlageHoraire( ));

            MessagingCenter.Subscribe<FormConfigPlageHoraireVwMdl, PlageHoraire>(this, "FormConfigPlageHoraireDataRESULT", (sender, arg) =>
            {
                 // Replaces the working slot with the form's edited one.
                 _PlageHoraire = arg;
                _isDataPlageHoraireReceived = true;

            });

            MessagingCenter.Subscribe<FormConfigPlageHoraireVwMdl, bool>(this, "ManagePlageHoraireValidButtonView", (sender, arg) =>
            {
                this.IsButtonValidVisible = arg;
            });

        } 

        #region Cleanup
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<FormConfigPlageHoraireVwMdl, PlageHoraire>(this, "FormConfigPlageHoraireDataRESULT");

            MessagingCenter.Unsubscribe<FormConfigPlageHoraireVwMdl, bool>(this, "ManagePlageHoraireValidButtonView");
        }
        #endregion

        /// <summary>
        /// Sends FormConfigPlageHoraireDataCMD, then loops until the form's reply sets
        /// _isDataPlageHoraireReceived, so _PlageHoraire holds the edited slot before any check.
        /// </summary>
        public async Task ValiderConfigPlageHoraire()
        {


            if (!SimpleVwMdl.isCommandBusy)
            {
                SimpleVwMdl.isCommandBusy = true;

                MessagingCenter.Send<object>(this, "FormConfigPlageHoraireDataCMD");

                while (!_isDataPlageHoraireReceived) ;

                List<byte> confDataToCentral;
                List<byte> confZenvinix;
                bool alreadyused = false;

                // A slot referenced by any group may not be disabled.
                for (int i = 0; i < _currConfig._groups._confGroups.Count; i++)
                {
                    if (_currConfig._groups._confGroups.ElementAt(i)._numPlageHoraire == _PlageHoraire._numero)
                    {
                        alreadyused = true;
                    }
                }

                // In that case the slot is turned back on locally, an error is shown and nothing
                // is sent.
                if (alreadyused && !_PlageHoraire._isEnable)
                {
                    _PlageHoraire._isEnable = true; ;
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question50, "OK");
                }
                else
                {

                    try
                    {
                        // The payload is the slot number followed by the slot's bytes. The display
                        // mode comes from the current selection rather than from the form's copy.
                        confDataToCentral = new List<byte>() { _PlageHoraire._numero };
                        _PlageHoraire._typeAffichagePlageHoraire = (byte)this.ModeAffichagePlageHoraire;
                        confDataToCentral.AddRange(_PlageHoraire.ToByte());

                        confZenvinix = new List<byte>();
                        Model.Communication.ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_PLAGE_HORAIRE, confDataToCentral, confZenvinix);

                        List<byte> dataReceived = await _sessionBle.SendZenvinixDataOverBle(confZenvinix);

                        if (dataReceived.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_DonneesErronee, "OK");
                        }
                        else
                        {
                            // Slot numbers count from 1, so slot 3 is stored at index 2.
                            _currConfig._plageHorairesList.ReplaceAt((byte)(_PlageHoraire._numero - 1), _PlageHoraire);
                            // Sent with this class as the sender type, so subscribers must
                            // subscribe with ManagePlageHoraireVwMdl to receive it.
                            MessagingCenter.Send(this, "ManagePlageHoraireShutDownCommand");
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_PlageHoraireModifiee, "OK");
                            await _navigation.PopAsync();
                        }
                    }
                    catch (Exception )
                    {
                        // Any failure while building, sending or storing reports the same data
                        // error as a NACK.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_DonneesErronee, "OK");
                    }

                }
                SimpleVwMdl.isCommandBusy = false;
            }
        }
    }
}
