/*
 * Lets the user choose the interface language and toggle vibration feedback, storing each choice
 * in a text file through the platform InterfaceFichierManipulation service. The vibration flag
 * lives on the shared SessionUser, and its label and color are refreshed after each toggle. A
 * language choice writes language.txt and then replaces the main page, so the whole interface is
 * rebuilt.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;


using m2000bt.ViewModel._Base;
using m2000bt.Model;
using m2000bt.Model.Base;
using m2000bt.Model.Interface;
using m2000bt.Model.Communication;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale
{
    public class LanguesVwMdl : BaseConfCentralVwMdl
    {
		private EventHandler _switchAffichageRelais;
		/// <summary>
		/// Setting the handler also invokes it immediately, with _currConfig as sender.
		/// </summary>
		public EventHandler SwitchAffichageRelais {
			get { return _switchAffichageRelais;} 
			set { 
				_switchAffichageRelais = value;
				_switchAffichageRelais(_currConfig, new EventArgs());
			}
		}

		private Color _colorFlagVibration;
		public Color colorFlagVibration {
			get {return _colorFlagVibration;}
			set {
				_colorFlagVibration = value;
				RaisePropertyChanged("colorFlagVibration");
			}
		} 
		private string _textFlagVibration;
		public string textFlagVibration {
			get {return _textFlagVibration;}
			set {
				_textFlagVibration = value;
				RaisePropertyChanged("textFlagVibration");
			}
		}

		SessionUser sessionUser = SessionUser.Instance;

        public LanguesVwMdl()
        {
			// Label and color are set from the current session flag before the page binds to them.
			vibrationstatus();
			ActiveLangue1Command   = new Command(async () => await ActivationLangue(0));
			ActiveLangue2Command   = new Command(async () => await ActivationLangue(1));
			ActiveLangue3Command   = new Command(async () => await ActivationLangue(2));
			ActiveLangue4Command   = new Command(async () => await ActivationLangue(3));

			setFlagVibration = new Command(() => ActivationVib());
        }

		public ICommand setFlagVibration { get; private set;}
		/// <summary>
		/// Flips the session flag, erases m2000bt_vibration.txt, then writes ON or OFF into it. It
		/// then refreshes the label and color so they match the new state.
		/// </summary>
		public void ActivationVib()
		{
			sessionUser._vibrationFeedBack = !sessionUser._vibrationFeedBack;
			DependencyService.Get<InterfaceFichierManipulation>().saveUserDataEraseFilename("m2000bt_vibration.txt", false);
			if(sessionUser._vibrationFeedBack)
			{
				DependencyService.Get<InterfaceFichierManipulation>().saveUserData("ON", "m2000bt_vibration.txt", false);
			}
			else
			{
				DependencyService.Get<InterfaceFichierManipulation>().saveUserData("OFF", "m2000bt_vibration.txt", false);
			}
			vibrationstatus();
		}

		private void vibrationstatus()
		{
			if(sessionUser._vibrationFeedBack)
			{
				textFlagVibration = "VIBRATION ON";
				colorFlagVibration = Color.Red;
			}
			else
			{
				textFlagVibration = "VIBRATION OFF";
				colorFlagVibration = Color.DarkGray;
			}
		}

        public ICommand ActiveLangue1Command { get; private set; }
		public ICommand ActiveLangue2Command { get; private set; }
		public ICommand ActiveLangue3Command { get; private set; }
		public ICommand ActiveLangue4Command { get; private set; }

		/// <summary>
		/// Maps 0, 1 and 2 to LanguesOpt entries 0, 1 and 2; 3 or any other value falls to entry 1.
		/// When isCommandBusy is held, the file is not written, but the page is still rebuilt.
		/// </summary>
		public async Task ActivationLangue(byte numLangue)
		{
			string LangueStr = FicLangue.LanguesOpt[0];
		    if (!SimpleVwMdl.isCommandBusy)
		    {
				SimpleVwMdl.isCommandBusy = true;
				switch (numLangue)
				{
					case 0:
						LangueStr = FicLangue.LanguesOpt[0];
						break;
					case 1:
						LangueStr = FicLangue.LanguesOpt[1];
						break;
					case 2:
						LangueStr = FicLangue.LanguesOpt[2];
						break;
					default:
						LangueStr = FicLangue.LanguesOpt[1];
						break;
				}

				// Erasing first leaves language.txt holding only the new choice.
				DependencyService.Get<InterfaceFichierManipulation>().saveUserDataEraseFilename("language.txt", false);
				DependencyService.Get<InterfaceFichierManipulation>().saveUserData(LangueStr, "language.txt", false);

				SimpleVwMdl.isCommandBusy = false;
			}

			//rafraichir page
			if(SessionUser.Instance._isSessionActive)
			{
				// With an active session the rebuilt shell opens on the user management page,
				// otherwise on the home page. Both use the same navigation bar color.
				Application.Current.MainPage = new MasterDetailPageVw
				{
					Detail = new m2000bt.Model.ObjetModifie.MyAppNavigationPage(new m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers.GestionBddCentralUsersVw())
					{
						BarBackgroundColor = Color.FromHex("#204474") 
					}
				}; 
			}
			else
			{
				Application.Current.MainPage = new MasterDetailPageVw
				{
					Detail = new m2000bt.Model.ObjetModifie.MyAppNavigationPage(new m2000bt.View.MasterDetailConfiguration.Pages.HomePage.HomePageVw())
					{
						BarBackgroundColor = Color.FromHex("#204474")
					}
				}; 
			}
		}
	}
}
