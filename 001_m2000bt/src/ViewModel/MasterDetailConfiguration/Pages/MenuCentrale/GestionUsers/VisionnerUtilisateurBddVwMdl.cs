/*
 * Shows one user in the shared user form and lets the form be unlocked for editing, talking to the
 * form only through MessagingCenter. IsFormulaireEnable decides whether the form is editable and
 * broadcasts FormCentralUserEnableStatusCMD whenever it changes. Validation asks the form for its
 * data with FormCentralUserDataCMD, and the reply arrives in _utilisateurFormulaire through the
 * FormCentralUserDataRESULT subscription. Unlike the name search page, these commands use neither
 * the busy flag nor the BLE session.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;
using Plugin.Settings.Abstractions;
using Plugin.Settings;

using m2000bt.Model.Communication;
using m2000bt.ViewModel.FormulaireView;

using m2000bt.ViewModel._Base;
using m2000bt.Model.Data;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    class VisionnerUtilisateurBddVwMdl : BaseConfCentralVwMdl
    {

        private bool _isEditButtonEnable { get; set; }
        public bool IsEditButtonEnable
        {
            get { return _isEditButtonEnable; }
            set
            {
                _isEditButtonEnable = value;

                RaisePropertyChanged(nameof(IsEditButtonEnable));
            }
        }

        private bool _isFormulaireEnable { get; set; }
        public bool IsFormulaireEnable
        {
            get { return _isFormulaireEnable; }
            set
            {
                // Only a real change raises PropertyChanged and sends the status message.
                if (_isFormulaireEnable != value)
                {
                    _isFormulaireEnable = value;

                    RaisePropertyChanged(nameof(IsFormulaireEnable));

                    // cette ligne de code envoit la confirmation au Textbox qu'il peut
                    // etre Enabled ou Disabled
                    MessagingCenter.Send((object)this, "FormCentralUserEnableStatusCMD", IsFormulaireEnable);
                }
            }
        }

        public ICommand _editerValidCommand { get; private set; }
        public ICommand EditerValidCommand
        {
            get => _editerValidCommand;
            set
            {
                _editerValidCommand = value;
                RaisePropertyChanged(nameof(EditerValidCommand));
            }
        }

        #region CONSTRUCTOR / DESTRUCTOR

        public VisionnerUtilisateurBddVwMdl(INavigation nav)
        {

            _navigation = nav;
            IsFormulaireEnable = false;
            EditerCommand = new Command(async () => await editerUser());
            ValidCommand = new Command(async () => await ValiderEdition());
            SupprimerUserCommand = new Command(async () => await supprimerUser());
            CancelCommand = new Command(async () => await cancelEdit());
            UserSuivantCommand = new Command(async () => await SelectUserSuivant());
            UserPrecedentCommand = new Command(async () => await SelectUserPrecedent());



            // The shared edit/valid button starts on EditerCommand.
            EditerValidCommand = EditerCommand;

            MessagingCenter.Subscribe<FormCentralUserVwMdl, UserInfo>(this, "FormCentralUserDataRESULT", (sender, arg) =>
            {
                _utilisateurFormulaire = arg;
            });

            MessagingCenter.Subscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidButtonCMD", (sender, arg) =>
            {
                IsEditButtonEnable = arg;
            });

            // Sent explicitly because setting IsFormulaireEnable to false above does not change
            // its value, so the setter broadcasts nothing.
            MessagingCenter.Send((object)this, "FormCentralUserEnableStatusCMD", false);
        }

        /// <summary>
        /// Removes both subscriptions added in the constructor, so form messages no longer reach
        /// this instance.
        /// </summary>
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, bool>(this, "FormCentralUserValidButtonCMD");
            MessagingCenter.Unsubscribe<FormCentralUserVwMdl, UserInfo>(this, "FormCentralUserDataRESULT");
        }

        #endregion

        public UserInfo _utilisateurFormulaire;





        #region EDIT / VALID USER COMMAND
        public ICommand EditerCommand { get; private set; }
        /// <summary>
        /// The first call unlocks the form and rebinds EditerValidCommand to ValidCommand. A button
        /// bound to EditerValidCommand then runs ValiderEdition instead of returning here, so the
        /// locking branch is reached only through EditerCommand itself.
        /// </summary>
        private async Task editerUser()
        {
            if (IsFormulaireEnable == true)
            {
                IsFormulaireEnable = false;
            }
            else
            {
                IsFormulaireEnable = true;
                EditerValidCommand = ValidCommand;
            }
            await Task.Delay(1);
        }
        #endregion

        #region SUIVANT USER COMMAND
        public ICommand UserSuivantCommand { get; private set; }
        private async Task SelectUserSuivant()
        {
            await Task.Delay(1);
        }
        #endregion

        #region PRECEDENT USER COMMAND
        public ICommand UserPrecedentCommand { get; private set; }
        private async Task SelectUserPrecedent()
        {
            await Task.Delay(1);
        }
        #endregion

        #region VALID COMMAND
        public ICommand ValidCommand { get; private set; }
        private async Task ValiderEdition()
        {
            // Only requests the form's data. The reply lands in _utilisateurFormulaire through the
            // subscription, and nothing here uses it further.
            MessagingCenter.Send((object)this, "FormCentralUserDataCMD"); // ask for data from form
            await Task.Delay(1);
        }
        #endregion


        #region CANCEL USER COMMAND
        public ICommand CancelCommand { get; private set; }
        private async Task cancelEdit()
        {
            try
            {
                // Any navigation exception is swallowed.
                await _navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region SUPPRIMER USER COMMAND
        public ICommand SupprimerUserCommand { get; private set; }
        private async Task supprimerUser()
        {
            await Task.Delay(1);
        }
        #endregion
    }
}
