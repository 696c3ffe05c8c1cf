using System;
using System.Collections.Generic;
using System.Linq;

using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.ObjetModifie;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using System.Windows.Input;
using Xamarin.Forms;
using m2000bt.View.Wizard;

using m2000bt.ViewModel.FormulaireView;
using System.Threading.Tasks;

using m2000bt.View.MasterDetailConfiguration;
using m2000bt.ViewModel._Base;
using m2000bt.Model.Communication;
using m2000bt.Model;

namespace m2000bt.ViewModel.Wizard
{
    /// <summary>
    /// Group step of the wizard. It talks to FormConfigGroupesVwMdl only through MessagingCenter,
    /// so the message names here must match the form's exactly.
    /// </summary>
    public class WizardConfigGroupesVwMdl : BaseConfCentralVwMdl
    {
        #region VARIABLE
        /// <summary>
        /// This is only ever set to true, by the FormConfigGroupesDataRESULT handler.
        /// </summary>
        private bool _isFormConfigGroupesReceived = false;

        private ConfGroup _group = new ConfGroup();
        #endregion

        #region BINDING VALEUR
        public ICommand EditCommand { get; private set; }
        public ICommand ValidCommand { get; private set; }

        bool _isValidButtonEnabled { get; set; }
        public bool IsValidButtonEnabled
        {
            get { return _isValidButtonEnabled; }
            set
            {
                // The equality check means setting the same value again neither raises
                // PropertyChanged nor resends the status to the form.
                if (_isValidButtonEnabled != value)
                {
                    _isValidButtonEnabled = value;
                    RaisePropertyChanged("IsValidButtonEnabled");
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
                    RaisePropertyChanged("IsFormulaireEnable");
                    // Envoi INFO sessionBle à formGroupes
                    MessagingCenter.Send<object, bool>(this, "FormConfigGroupesFormEnableStatusCMD", IsFormulaireEnable);
                }
            }
        }
        #endregion

        public WizardConfigGroupesVwMdl(INavigation nav)
        {
            _navigation = nav;

            IsFormulaireEnable = false;


            EditCommand = new Command(async () =>
            {
                await EditerConfigGroup();
            });
            ValidCommand = new Command(async () =>
            {
                await ValiderConfigGroup();
            });

            // Seeds the form with the first stored group, or with a blank ConfGroup when the list
            // is empty. This is sent before the subscriptions below exist, so a reply the form
            // sends during this call does not reach this instance.
            MessagingCenter.Send<object, ConfGroup>(this, "FormConfigGroupesInitCMD", _currConfig._groups._confGroups.ElementAtOrDefault(0) ?? new ConfGroup());
            MessagingCenter.Subscribe<FormConfigGroupesVwMdl, ConfGroup>
                (this, "FormConfigGroupesDataRESULT", (sender, arg) => { _group = arg; _isFormConfigGroupesReceived = true; });
            MessagingCenter.Subscribe<FormConfigGroupesVwMdl>
                (this, "FormConfigGroupesValidButtonCMD", (sender) => { IsValidButtonEnabled = sender.IsValidButtonEnabled; });
        }

        #region CLOSE PAGE
        /// <summary>
        /// Désabonnement des messages envoyés par les autres VM
        /// </summary>
        public void cleanUp()
        {
            // Until this runs, both handlers stay registered and keep running alongside any later
            // instance of this view model.
            MessagingCenter.Unsubscribe<FormConfigGroupesVwMdl, ConfGroup>(this, "FormConfigGroupesDataRESULT");
            MessagingCenter.Unsubscribe<FormConfigGroupesVwMdl>(this, "FormConfigGroupesValidButtonCMD");
        }
        #endregion

        #region METHODS EDIT/VALID
        private async Task EditerConfigGroup()
        {
            // isCommandBusy is static in SimpleVwMdl, so while it is set, commands on every other
            // view model are blocked too.
            if (!isCommandBusy)
            {
                isCommandBusy = true;

                IsFormulaireEnable = true;

                await Task.Delay(1);
                isCommandBusy = false;
            }
        }

        private async Task ValiderConfigGroup()
        {
            if (!isCommandBusy)
            {
                isCommandBusy = true;

                // transfer information sessionBle du formulaire 
                MessagingCenter.Send<object>(this, "FormConfigGroupesDataCMD");

                while (!_isFormConfigGroupesReceived) ;
                _group._isGroupEnable = true;
                // The relay channels come from the static SimpleVwMdl fields, not from the form's
                // reply. _canalRelais needs at least two entries.
                _group._canalRelais[0] = SimpleVwMdl.canalRelais1;
                _group._canalRelais[1] = SimpleVwMdl.canalRelais2;

                try
                {
                    var groupData = new List<byte>();
                    // The payload is a 0 byte followed by _group.ToByte(). The time-slot step
                    // sends 1 in the same position.
                    groupData.Add(0);
                    groupData.AddRange(_group.ToByte());
                    var encapsulatedData = new List<byte>();
                    ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_GROUPE, groupData, encapsulatedData);

                    var ack02 = await _sessionBle.SendZenvinixDataOverBle(encapsulatedData);
                    if (ack02.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        // A NACK carries a 16-bit error code in bytes 1 and 2, high byte first.
                        // For example, 0x01 0x2C appends 300 to the message.
                        string messageErreur = FicLangue.S_Question13 + ((ack02.ElementAt(1) << 8) + ack02.ElementAt(2));
                        await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, messageErreur, "OK");
                        // The busy flag must be cleared before the early return. It is static and
                        // shared, so leaving it set would block every command.
                        isCommandBusy = false;
                        return;
                    }
                
                    // The shared configuration is updated only after the central answers with
                    // something other than NACK. The slot is the one given by _numGroupMemoire.
                    _currConfig._groups._confGroups.ReplaceAt(_group._numGroupMemoire, _group);

                    // This replaces the whole page tree and ends the wizard on the user management
                    // page. The pop below then runs on the old navigation stack.
                    Application.Current.MainPage = new MasterDetailPageVw { Detail = new MyAppNavigationPage(new GestionBddCentralUsersVw()) { BarBackgroundColor = Color.FromHex("#204474") } };

                    if (_navigation.NavigationStack.Count > 0)
                        await _navigation.PopAsync();
                }
                catch (Exception ) 
                { 
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question13 + FicLangue.S_Question80, "OK");
                }

                isCommandBusy = false;
            }

        }
        #endregion

    }
}
