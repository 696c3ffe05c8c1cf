/*
 * Chooses which content view the home page shows: a permission message, the list of central units,
 * or a Bluetooth-off notice. The constructor reads the vibration preference, hooks ChangeInterface
 * to the Bluetooth session's state event, then requests the current state. Permission checks take
 * priority over the Bluetooth state. Remembering the last state means the content is rebuilt only
 * when that state actually changes.
 */
using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Interface;
using m2000bt.View;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage;
using m2000bt.ViewModel._Base;
using System;
using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.HomePage
{
    public class HomePageVwMdl : BaseMenuVwMdl
    {
        public ContentView _homePageContent;
        public ContentView HomePageContent
        {
            set
            {
                _homePageContent = value;
                RaisePropertyChanged("HomePageContent");
            }
            get
            {
                return _homePageContent;
            }
        }

        public string _homePageTitle { set; get; }
        public string HomePageTitle
        {
            set
            {
                _homePageTitle = value;
                RaisePropertyChanged("HomePageTitle");
            }
            get
            {
                return _homePageTitle;
            }
        }

        /// <summary>
        /// Last Bluetooth state that produced content. Starting at ON_ACTIVATION lets the first ON
        /// or OFF event build a view.
        /// </summary>
        BluetoothLib.E_stateBle statebleold = BluetoothLib.E_stateBle.ON_ACTIVATION;

        /// <summary>
        /// True while the permission message is showing, so repeated state events don't rebuild it.
        /// </summary>
        bool lastpageBleOff;

        public HomePageVwMdl() : base()
        {
            HomePageTitle = FicLangue.AccueilTitre;
            DependencyService.Get<InterfaceFichierManipulation>().key_creation();
            // The first line of the preference file decides vibration: "ON" or "VIDE" enables it,
            // and any other value disables it. Splitting on both '\n' and '\r' strips line
            // endings, so "ON\r\n" still yields "ON" as the first element.
            string[] myuservalue = DependencyService.Get<InterfaceFichierManipulation>().readUserData("m2000bt_vibration.txt", false).Split(new char[] { '\n', '\r' });
            if ((myuservalue[0] == "ON") || (myuservalue[0] == "VIDE"))
            {
                _sessionUser._vibrationFeedBack = true;
            }
            else
            {
                _sessionUser._vibrationFeedBack = false;
            }

            // The handler is attached before GetBleState, so a state reported during that call is
            // handled.
            _sessionBle.Int_BleState += ChangeInterface;
            _sessionBle.GetBleState();

        }

        public void ChangeInterface(BluetoothLib.E_stateBle state)
        {
            bool isgranted = false;
            bool isgranted2 = false;

            isgranted = DependencyService.Get<InterfaceFichierManipulation>().testlocation();
            isgranted2 = DependencyService.Get<InterfaceFichierManipulation>().teststorage();

            // Location is checked before storage, and the message for the first missing permission
            // is the one shown.
            if ((!isgranted)||(!isgranted2))
            {
                if (!lastpageBleOff) {
                    if (!isgranted)
                    {
                        HomePageContent = new HomeMessageVw(FicLangue.S_Question89, 5);
                    }
                    else
                    {
                        if (!isgranted2) {
                           HomePageContent = new HomeMessageVw(FicLangue.S_Question91, 5);
                        }
                    }
                }
                lastpageBleOff = true;

            }
            else
            {
                // Clearing the flag here lets a later loss of permission bring the message back.
                lastpageBleOff = false;
                switch (state)
                {
                    case BluetoothLib.E_stateBle.ON:
                        {
                            // The list is built only while no device is connected and the state
                            // differs from the last one. For example, ON after OFF rebuilds it,
                            // but a repeated ON does not.
                            if (!_sessionBle._isDeviceConnected && (state != statebleold))
                            {
                                statebleold = state;
                                HomePageContent = new HomeListCentraleVw();
                            }
                            break;
                        }
                    // While Bluetooth is still activating, the current content and statebleold are
                    // left untouched.
                    case BluetoothLib.E_stateBle.ON_ACTIVATION:
                        {
                            break;
                        }
                    case BluetoothLib.E_stateBle.OFF:
                        {
                            if (state != statebleold)
                            {
                                statebleold = state;
                                HomePageContent = new HomeBleOffVw();
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }
    }
}
