/*
 * Holds the form for the central unit's admin login and password, starting from
 * _currConfig._appUsers and keeping edits in its own ConfAppUsers. Each setter checks length,
 * stores the text through formatM2000nom and re-evaluates the validate button. A change of that
 * button is broadcast on MessagingCenter. The form talks to other view models only through
 * MessagingCenter. It answers a data request with its ConfAppUsers, takes its enabled state from a
 * command message and stores the general configuration it is sent. CleanUp must be called to
 * remove these three subscriptions.
 */
using System;
using Xamarin.Forms;

using m2000bt.ViewModel._Base;
using m2000bt.Model.Data.ConfigurationCentrale;

namespace m2000bt.ViewModel.FormulaireView
{
    public class FormConfigUserAdminVwMdl : BaseConfCentralVwMdl
    {

        #region contructor: FormConfigUserAdminVwMdl
        //
        //  Object formulaire pour enregistrer les modifications temporaire
        //      apres avoir cliquer sur le boutton de validation les donnees
        //      sont envoyes a :ConfCentrale.
        //
        ConfAppUsers _appUsers = new ConfAppUsers();
        /// <summary>
        /// Replaced by each FormConfigGeneraleDataRESULT message.
        /// </summary>
        ConfGenerale _configGenerale = new ConfGenerale();


        // Constructor de la vue FormConfigUserAdminVwMdl
        public FormConfigUserAdminVwMdl()
        {
            //
            //  Valeurs configuration user/admin de la centrale init
            //
            LoginAdminCentrale = _currConfig._appUsers._loginAdmin;
            // Setting the password before its repeat matters: the repeat is still null when the
            // password setter runs, so the comparison only happens once the repeat is set.
            PasswordAdminCentrale = _currConfig._appUsers._passAdmin;
            // The repeat starts equal to the stored password, so an unchanged form counts as
            // matching.
            PasswordRepeatAdminCentrale = _currConfig._appUsers._passAdmin;
          
            
            // Request and response: any sender of FormConfigUserAdminDataCMD receives the current
            // ConfAppUsers under FormConfigUserAdminDataRESULT.
            Xamarin.Forms.MessagingCenter.Subscribe<object>(this, "FormConfigUserAdminDataCMD",
                 (sender) =>
                 {
                     //
                     //  le sender demande les donnees (Updata) du formulaire de configuration
                     //
                     Xamarin.Forms.MessagingCenter.Send<FormConfigUserAdminVwMdl, ConfAppUsers>
                        (this, "FormConfigUserAdminDataRESULT", (_appUsers));
                 });


            // The boolean argument enables or disables the whole form.
            Xamarin.Forms.MessagingCenter.Subscribe<object, bool>(this, "FormConfigUserAdminEnableStatusCMD",
                (sender, arg) =>
                {
                    //
                    //  les formulaires admin/user et radio peuvent ubdater le login et 
                    //      password quand la valeur de Warning101 est true:
                    //      updateAppUsersCMD
                    //
                    IsFormulaireEnable = arg;
                });

            Xamarin.Forms.MessagingCenter.Subscribe<FormConfigGeneraleVwMdl, ConfGenerale>(this, "FormConfigGeneraleDataRESULT",
                    (sender, arg) =>
                    {
                        _configGenerale = arg;
                    });


            ViewMotdePasseValid = true;




            // The callback returns false, so the timer fires once after one second and is not
            // repeated.
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {

                return false;
            });
        }

        /// <summary>
        /// Removes the three subscriptions made in the constructor, each with the same type
        /// arguments and message name.
        /// </summary>
        public void CleanUp()
        {
            Xamarin.Forms.MessagingCenter.Unsubscribe<object, bool>(this, "FormConfigUserAdminEnableStatusCMD");
            Xamarin.Forms.MessagingCenter.Unsubscribe<FormConfigGeneraleVwMdl, ConfGenerale>(this, "FormConfigGeneraleDataRESULT");
            Xamarin.Forms.MessagingCenter.Unsubscribe<object>(this, "FormConfigUserAdminDataCMD");
        }


        #endregion


        #region Password: Visibility

        bool _isFocusTeste { get; set; }
        /// <summary>
        /// Each set to true, even a repeated one, sends ConfigCentralActiveSave. PropertyChanged is
        /// raised on every set.
        /// </summary>
        public bool FocusTeste
        {
            get { return _isFocusTeste; }
            set
            {

                if (value != _isFocusTeste)
                {
                    _isFocusTeste = value;
                }

                if (_isFocusTeste == true)
                {
                    Xamarin.Forms.MessagingCenter.Send<object>(this, "ConfigCentralActiveSave");
                }

                RaisePropertyChanged("FocusTeste");
            }
        }
        bool _isViewMotdePasseValid { get; set; }
        /// <summary>
        /// Raises PropertyChanged on every set, even without a change.
        /// </summary>
        public bool ViewMotdePasseValid
        {
            get { return _isViewMotdePasseValid; }
            set
            {
               
                if (value != _isViewMotdePasseValid)
                {
                    _isViewMotdePasseValid = value;
                }
                RaisePropertyChanged("ViewMotdePasseValid");
            }
        }



        #endregion
        #region Configuration 101: Update password user/admin, and radio
        #region Admin
        public bool _isLoginAdminCentraleOK { get; set; }
        /// <summary>
        ///                  login Admin   length max 20
        /// </summary>
        public string LoginAdminCentrale
        {
            get { return _appUsers._loginAdmin; }
            set
            {                
                // The value must not be null because Length is read. Over-long text is cut to the
                // maximum, so only text that is too short can fail the check.
                if (value.Length > Model.Constantes.AppUsers_Cst.MAX_LEN_LOGIN)
                {
                    value = value.Substring(0, Model.Constantes.AppUsers_Cst.MAX_LEN_LOGIN);
                }
                if (value.Length <= Model.Constantes.AppUsers_Cst.MAX_LEN_LOGIN &&
                    value.Length >= Model.Constantes.AppUsers_Cst.MIN_LEN_LOGIN)
                {
                    _isLoginAdminCentraleOK = true;
                }                
                else
                {
                    // The alert appears only when a valid login turns invalid; further invalid
                    // input stays silent because the flag is already false.
                    if (_isLoginAdminCentraleOK == true)
                    {
                        //
                        //  si le text n'est pas null et on a deja eu un text avec de 
                        //  donnees enregistrees, alors on affiche le message d'erreur:
                        Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Model.FicLangue.S_Erreur, Model.FicLangue.S_Question21, "OK");
                    }
                    _isLoginAdminCentraleOK = false;
                }

                // Stores the formatM2000nom result, so the getter returns the formatted text, not
                // the typed one.
                _appUsers._loginAdmin = Model.FicLangue.formatM2000nom(value);
                RaisePropertyChanged("LoginAdminCentrale");
                EnableDisableValidButton();


            }
        }
        public bool _isPasswordAdminCentraleOK { get; set; }
        public string PasswordAdminCentrale
        {
            get { return _appUsers._passAdmin; }
            set
            {
                // Same rules as the login: no null, truncation to the maximum, and an alert only
                // on the valid-to-invalid transition.
                if (value.Length > Model.Constantes.AppUsers_Cst.MAX_LEN_PASS)
                {
                    value = value.Substring(0, Model.Constantes.AppUsers_Cst.MAX_LEN_PASS);
                }
                if (value.Length <= Model.Constantes.AppUsers_Cst.MAX_LEN_PASS &&
                    value.Length >= Model.Constantes.AppUsers_Cst.MIN_LEN_PASS)
                {
                    _isPasswordAdminCentraleOK = true;
                }               
                else
                {
                    if (_isPasswordAdminCentraleOK == true)
                    {
                        Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Model.FicLangue.S_Erreur, Model.FicLangue.S_Question22, "OK");
                    }
                    _isPasswordAdminCentraleOK = false;
                }

                _appUsers._passAdmin = Model.FicLangue.formatM2000nom(value);
                RaisePropertyChanged("PasswordAdminCentrale");
                // Rechecks the repeat against the new password before the button state is
                // computed, which depends on that result.
                TestPasswordAndRepeatPassword();
                EnableDisableValidButton();
            }
        }
        bool _isPasswordRepeatAdminCentraleOK { get; set; }
        string _passwordRepeatAdminCentrale { get; set; }
        public string PasswordRepeatAdminCentrale
        {
            get { return _passwordRepeatAdminCentrale; }
            set
            {

                // Stored through the same formatting as the password, so the two stored strings
                // are compared as equals.
                _passwordRepeatAdminCentrale = Model.FicLangue.formatM2000nom(value);
                RaisePropertyChanged("PasswordRepeatAdminCentrale");
                
                TestPasswordAndRepeatPassword();
                EnableDisableValidButton();
            }
        }
        #endregion

        bool _isValidButtonEnabled { get; set; }
        public bool IsValidButtonEnabled
        {
            get { return _isValidButtonEnabled; }
            set
            {
                // FormConfigUserAdminValidButtonCMD is sent only on a real change, so repeated
                // evaluations with the same result send nothing.
                if (_isValidButtonEnabled != value)
                {
                    _isValidButtonEnabled = value;
                    RaisePropertyChanged("IsValidButtonEnabled");
                    //
                    //  Si valider est activer le ConfCentraleVwMdl enable
                    //  validation des formulaires
                    //
                    Xamarin.Forms.MessagingCenter.Send<FormConfigUserAdminVwMdl>(this, "FormConfigUserAdminValidButtonCMD");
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
                }
            }
        }

        #endregion



        /// <summary>
        /// The button is enabled only when the login length, password length and repeat match are
        /// all valid.
        /// </summary>
        public void EnableDisableValidButton()
        {
            if (_isLoginAdminCentraleOK == true &&
                    _isPasswordAdminCentraleOK == true &&
                    _isPasswordRepeatAdminCentraleOK == true)
            {
                IsValidButtonEnabled = true;
            }
            else
            {
                IsValidButtonEnabled = false;
            }
        }


        /// <summary>
        /// Test les mots de passes le test est envoyer au Cell 
        /// </summary>
        /// <returns></returns>
        public void TestPasswordAndRepeatPassword()
        {
            // If either text is null, the previous match result is kept unchanged.
            if (PasswordRepeatAdminCentrale != null && PasswordAdminCentrale  != null)
            {
                if (PasswordRepeatAdminCentrale == PasswordAdminCentrale)
                {
                    _isPasswordRepeatAdminCentraleOK = true;
                }
                else
                {
                    _isPasswordRepeatAdminCentraleOK = false;
                }
            }
        }

    }
}
