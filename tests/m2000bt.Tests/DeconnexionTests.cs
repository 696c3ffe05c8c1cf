using Android.App;
using Xamarin.Forms.Internals;
using Xunit;

namespace m2000bt.Tests
{
    // J26 disconnect, go home, quit.
    public class DeconnexionTests
    {
        [Fact]
        public void DeconnexionDuMenuPerteDuLienEtDeuxRetoursRameneALAccueilPuisQuittent()
        {
            Appli.Demarrer();
            Appli.Initialiser();
            Appli.Connecter();
            var ecran = Appli.Faire("menu", "tap 11");
            Assert.Contains("Disconnect ?", ecran);
            ecran = Appli.Faire("tap 1");
            Assert.Contains("== Home ==", ecran);
            Assert.False(Appli.Centrale.Connected);
            Assert.DoesNotContain("» Disconnect", Appli.Faire("menu"));   // the session's menus are gone

            Appli.Faire("back");
            Assert.Contains("== Central users ==", Appli.Connecter());
            UiLoop.Invoke(() => Appli.Centrale.DropLink());   // the central drops the link
            ecran = Appli.Faire("show");
            Assert.Contains("== Home ==", ecran);
            Assert.DoesNotContain("» Disconnect", Appli.Faire("menu"));

            int fermetures = 0;
            Action fermer = () => fermetures++;
            Activity.AffinityFinished += fermer;
            try
            {
                Assert.Contains("Press Back again to quit", Appli.Faire("back", "back"));
                Assert.Equal(0, fermetures);
                Appli.Faire("back");
                Assert.Equal(1, fermetures);
            }
            finally { Activity.AffinityFinished -= fermer; }
        }
    }
}
