/*
 * Checks the home page through Appli. Each test starts the app afresh with Bluetooth on and a
 * factory-new central, sends text commands to the screen, and asserts on the rendered text that
 * comes back.
 */
using Xunit;

namespace m2000bt.Tests
{
    // J1 home (Bluetooth state) and J2 scan for centrals.
    public class AccueilTests
    {
        [Fact]
        public void BluetoothEteintLAccueilLeDitEtRallumeIlRelanceLaRecherche()
        {
            Appli.Demarrer();
            var ecran = Appli.Faire("wait 2500", "bluetooth off");
            // Once Bluetooth is off, the page must ask for it to be turned on and list no central.
            // After it is on again and the scan has had time to run, the central is listed once
            // more.
            Assert.Contains("Turn on Bluetooth", ecran);
            Assert.DoesNotContain("M2000BT", ecran);
            ecran = Appli.Faire("bluetooth on", "wait 2500");
            Assert.Contains("» Name | M2000BT", ecran);
        }

        [Fact]
        public void LeBoutonActualiserRecherchePuisListeLaCentraleDansSonEtatDuMoment()
        {
            Appli.Demarrer();
            Assert.Contains("# New central (not configured)", Appli.Faire("wait 2500"));
            Appli.Initialiser();   // reloads the list ("tap 2")
            // The screen is rendered straight after the refresh tap, with no wait, so the test
            // sees the button disabled while the new scan is still running.
            Assert.Contains("(Refresh the list) -disabled-", Appli.Ecran.Render());   // scanning
            var ecran = Appli.Faire("wait 2500");
            Assert.Contains("# Configured central", ecran);
            Assert.Contains("(Log in)", Appli.Faire("tap 1"));   // choosing it opens its login page
        }
    }
}
