using Xunit;

namespace m2000bt.Tests
{
    // J22: the app login profiles (sessions 1..5) and the rights they give.
    public class ProfilsApplicationTests
    {
        [Fact]
        public void UnProfilModifieDonneExactementSesDroitsEtUnProfilSupprimeRevientAUSERn()
        {
            Appli.Demarrer();
            Appli.Initialiser(null, Appli.Session(3, "CAMI", 1));   // profile 3 with the users right, as the app would have written it
            Appli.Connecter();   // the profile list is read at login

            // Profile 1: name, password, rights "History" and "Commands".
            var ecran = Appli.Faire("menu", "tap 10", "tap 2", "type 1 gardien", "type 2 nuit", "toggle 5", "toggle 6", "tap 10", "wait 500");
            Assert.Contains("GARDIEN", ecran);
            ecran = Appli.Faire("tap 4", "tap 9", "wait 500");
            Assert.Contains("USER3", ecran);
            Assert.Equal(("GARDIEN", "NUIT", 0x0Cu, 0u), Appli.Centrale.Session(1));
            Assert.Equal(("USER3", "USER3", 0u, 0u), Appli.Centrale.Session(3));

            ecran = Appli.Reconnecter("gardien", "nuit");
            Assert.Contains("== Event history ==", ecran);   // the first page its rights allow
            ecran = Appli.Faire("menu");
            Assert.Contains("» Commands", ecran);
            Assert.Contains("» History", ecran);
            foreach (var interdit in new[] { "» Users", "» Backup", "» Groups", "» Time slots", "» Configuration", "» Phone accounts" })
                Assert.DoesNotContain(interdit, ecran);
        }
    }
}
