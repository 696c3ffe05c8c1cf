/*
 * Provides a navigation page that runs cleanup on any popped page implementing IPageLifetime, plus
 * static helpers that return the app to the home screen. Each helper captures the SessionUser and
 * BluetoothLib singletons and does its work on the main thread. When a helper goes home, it
 * replaces the application's main page with a new master-detail page whose detail is a home page
 * inside this navigation type. retourAccueil asks before disconnecting an active session and,
 * without a session, treats two calls within one second as a request to close the app.
 * retourAccueilNoMSG disconnects without asking, and retourAccueilLostCom warns about the lost
 * signal first.
 */
using m2000bt.Model.Base;
using m2000bt.Model.Communication;
using m2000bt.Model.Interface;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace m2000bt.Model.ObjetModifie
{
    public class MyAppNavigationPage : NavigationPage
    {
        /// <summary>
        /// Holds the time in milliseconds of the previous no-session call to retourAccueil; it
        /// starts at 0, so the first call is always more than a second later.
        /// </summary>
        public static long lastPress;
        public MyAppNavigationPage(Page content) : base(content)
        {
            this.Init();
        }
        protected void Init()
        {
            // Subscribed once per instance so that pages popped from this stack release their
            // resources through CleanupPage; pages without IPageLifetime are ignored.
            this.Popped += (sender, e) =>
            {
                IPageLifetime lt = e.Page as IPageLifetime;
                if (lt != null)
                {
                    lt.CleanupPage();
                }
            };
        }

        /// <summary>
        /// fermerture de l'application
        /// </summary>
        public static void retourExit()
        {
        }

        /// <summary>
        /// permet de fermer l'application et de se déconnecter du dispositif bluetoth
        /// </summary>
        public static void retourAccueil()
        {


            SessionUser sessionUser = SessionUser.Instance;
            BluetoothLib sessionBle = BluetoothLib.Instance;

            bool ordreDeco = true;
            // Taken at call time, before the main-thread dispatch, so the one-second comparison
            // measures the gap between calls.
            long currentTime = ((DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond));
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                                                        {
                                                            if (sessionUser._isSessionActive)
                                                            {
                                                                // With an active session the user confirms first;
                                                                // answering no leaves the connection, the session
                                                                // and the current page as they are.
                                                                ordreDeco = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Question17, FicLangue.DeconnexionString + " ?", FicLangue.S_OUI, FicLangue.S_NON);
                                                                if (ordreDeco == true)
                                                                {
                                                                    sessionBle.DisconnectToDevice();
                                                                    // The device is disconnected and both connection and
                                                                    // session state are reset before the home page is
                                                                    // rebuilt.
                                                                    sessionBle.resetConnexion();
                                                                    sessionUser.ResetSession();
                                                                    Xamarin.Forms.Application.Current.MainPage = new MasterDetailPageVw() { Detail = new MyAppNavigationPage(new HomePageVw()) { BarBackgroundColor = Color.FromHex("#204474") } };
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Example: calls at 5000 ms and 5600 ms differ by
                                                                // 600, which is not above 1000, so the second call
                                                                // closes the app; calls 1500 ms apart both go home
                                                                // and set the exit label.
                                                                if (currentTime - MyAppNavigationPage.lastPress > 1000)
                                                                {
                                                                    m2000bt.ViewModel._Base.SimpleVwMdl.showExitLabel = true;
                                                                    Xamarin.Forms.Application.Current.MainPage = new MasterDetailPageVw() { Detail = new MyAppNavigationPage(new HomePageVw()) { BarBackgroundColor = Color.FromHex("#204474") } };
                                                                }
                                                                else
                                                                {
                                                                    ordreDeco = true;
                                                                    if (ordreDeco == true)
                                                                    {
                                                                        DependencyService.Get<InterfaceFichierManipulation>(DependencyFetchTarget.GlobalInstance).closeApplication();
                                                                    }

                                                                }

                                                                // Updated after either branch, so each press is
                                                                // compared only with the one just before it.
                                                                MyAppNavigationPage.lastPress = currentTime;
                                                            }

                                                        });

        }

        /// <summary>
        /// permet de fermer l'application et de se déconnecter du dispositif bluetoth sans question!!!
        /// </summary>
        public static void retourAccueilNoMSG()
        {

            SessionUser sessionUser = SessionUser.Instance;
            BluetoothLib sessionBle = BluetoothLib.Instance;

            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {

                // Runs without a confirmation or session check, and without the resetConnexion
                // call that retourAccueil makes.
                sessionBle.DisconnectToDevice();
                sessionUser.ResetSession();
                Xamarin.Forms.Application.Current.MainPage = new MasterDetailPageVw() { Detail = new MyAppNavigationPage(new HomePageVw()) { BarBackgroundColor = Color.FromHex("#204474") } };

            });

        }

        /// <summary>
        /// permet de fermer l'application et de se déconnecter du dispositif bluetoth pour un probleme
        /// de perte de communication
        /// </summary>
        public static void retourAccueilLostCom()
        {


            SessionUser sessionUser = SessionUser.Instance;
            BluetoothLib sessionBle = BluetoothLib.Instance;
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                // The alert, disconnect and session reset happen only while a device is still
                // reported connected; the home page is rebuilt in every case.
                if (sessionBle._isDeviceConnected == true)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(FicLangue.S_Question17, " BLUETOOTH SIGNAL 0 " + sessionUser._login, "OK");
                    sessionBle.DisconnectToDevice();
                    sessionUser.ResetSession();
                }
                Xamarin.Forms.Application.Current.MainPage = new MasterDetailPageVw() { Detail = new MyAppNavigationPage(new HomePageVw()) { BarBackgroundColor = Color.FromHex("#204474") } };

            });

        }
    }
}
