/*
 * Presents the central configuration as a tab bar. The general settings page is the first tab and
 * the relay page the second, and both are built in the constructor. Back presses and the
 * disconnection handler both return to the home screen through MyAppNavigationPage.retourAccueil.
 */
using Xamarin.Forms;

using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.ObjetModifie;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionConfigCentrale
{
    public class GestionConfigCentraleVw : TabbedPage
    {
        private BluetoothLib _sessionBle = BluetoothLib.Instance;

        public GestionConfigCentraleVw()
        {
            BarBackgroundColor = Color.FromHex ( "#204474" ) ;
            Title = FicLangue.ConfigCentraleTitre ;

            Children.Add(new ConfigGeneraleVw());
            Children.Add(new ConfigRelaisVw());
        }

        /// <summary>
        /// Any exception thrown while navigating home is caught and dropped, so this handler never
        /// throws.
        /// </summary>
        void OnBleDisconnection(object sender, System.EventArgs ev)
        {
            try
            {
                MyAppNavigationPage.retourAccueil();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Goes to the home screen instead of popping this page. Returning true stops the default
        /// back handling from also running.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            MyAppNavigationPage.retourAccueil();
            return true;
        }
    }
}
