using Android.App;
using Xunit;

namespace m2000bt.Tests
{
    // J24 contact and J25 help, version, quit (menu Information).
    public class ContactAideTests
    {
        [Fact]
        public void LeContactMontreLesCoordonnees()
        {
            Appli.Demarrer();
            var ecran = Appli.Faire("menu", "tap 3");
            Assert.Contains("== Contact ==", ecran);
            // Each contact item opens an alert, and "tap 1" closes it before the next item is
            // opened.
            Assert.Contains("info@vendor.example", Appli.Faire("tap 1"));
            Assert.Contains("+33 0 00 00 00 00", Appli.Faire("tap 1", "tap 2"));
            Appli.Faire("tap 1");
        }

        [Fact]
        public void LAideOuvreLaNoticeDonneLaVersionDuManifesteEtQuitteApresConfirmation()
        {
            Appli.Demarrer();
            var ecran = Appli.Faire("menu", "tap 4", "tap 1");
            // The device action is shown as text rather than carried out.
            Assert.Contains("(device: opens http://www.vendor.example/upload/documentation/ISM2000-BT_EU.pdf)", ecran);
            Assert.Contains("== Version 1 ==", Appli.Faire("tap 3"));   // android:versionCode of the manifest
            // Counts the finishes of the activity affinity; the handler is removed in finally.
            int fermetures = 0;
            Action fermer = () => fermetures++;
            Activity.AffinityFinished += fermer;
            try
            {
                // Declining the quit confirmation finishes nothing.
                Appli.Faire("tap 1", "tap 4", "tap 2");
                Assert.Equal(0, fermetures);
                // Confirming finishes the affinity exactly once.
                Appli.Faire("tap 4", "tap 1");
                Assert.Equal(1, fermetures);
            }
            finally { Activity.AffinityFinished -= fermer; }
        }
    }
}
