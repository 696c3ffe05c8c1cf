using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.Base;
using Xunit;

namespace m2000bt.Tests
{
    // J3: log in and load the central's configuration.
    public class ConnexionTests
    {
        [Fact]
        public void AdminEstAccepteEtToutLaConfigurationEstChargeeAvantLaPageSuivante()
        {
            Appli.Demarrer();
            // Session 3, the group, the slot and the holiday are written here so the checks below
            // can see each of them loaded.
            Appli.Initialiser(new ConfGenerale { _nom = "PORTAIL" }, Appli.Session(3, "GARDIEN", 0x04),
                (0x48, new byte[15].Concat(Appli.Nom("ENTREE")).ToArray()),                          // group 0
                (0x34, new byte[] { 2 }.Concat(new byte[144]).Concat(Appli.Nom("NUIT")).ToArray()),  // time slot 2
                (0x42, new byte[] { 1, 25, 12, 0 }));                                               // a public holiday

            var ecran = Appli.Connecter();

            Assert.Contains("== Central users ==", ecran);   // ADMIN has every right: the first page is the users'
            Assert.Equal(0, Appli.Centrale.LoggedInSession);
            var conf = ConfigCentralePartage.Instance;
            Assert.Equal("PORTAIL", conf._generale._nom.Trim());
            // The version is the simulated central's own; the test never writes it.
            Assert.Equal(0x0300, conf._generale._version);
            // The counts are whole tables (4 relays, 6 sessions, 8 slots), loaded even where
            // nothing was written to them.
            Assert.Equal(4, conf._relais._confRelais.Count);
            Assert.Equal(6, conf._sessions._confSessions.Count);
            Assert.Equal("GARDIEN", conf._sessions._confSessions[3]._nom.Trim());
            Assert.Equal("ENTREE", Assert.Single(conf._groups._confGroups)._nom);
            Assert.Equal(8, conf._plageHorairesList.Count);
            // The list starts at index 0 while slot numbers start at 1, so slot 2 is at index 1.
            Assert.Equal("NUIT", conf._plageHorairesList[1]._nom);
            Assert.Single(conf._feriers._joursList);
            // Special days are read as well, even when there are none.
            Assert.Empty(conf._speciaux._joursList);
        }
        [Fact]
        public void UnMauvaisMotDePasseOuUnChampVideSontRefusesAvecLeMessageDeLAppli()
        {
            Appli.Demarrer();
            var ecran = Appli.Connecter("ADMIN", "FAUX");
            Assert.Contains("Wrong login or password", ecran);
            // After a refusal no session is open on the central.
            Assert.Null(Appli.Centrale.LoggedInSession);
            ecran = Appli.Faire("tap 1");
            Assert.Contains("== Home ==", ecran);
            Assert.False(Appli.Centrale.Connected);
            Assert.False(File.Exists(Path.Combine(Appli.Stockage, "m2000bt", "M2000BT CONFIG.txt")));   // nothing remembered

            // "type 2 " leaves the password empty.
            ecran = Appli.Faire("wait 2500", "tap 1", "type 2 ");
            Assert.Contains("The password must have 1 to 20 characters", ecran);
            ecran = Appli.Faire("tap 1");
            Assert.DoesNotContain("(Log in)", ecran);   // the button stays hidden until the field is filled again
            Assert.Contains("(Log in)", Appli.Faire("type 2 ADMIN"));
        }

        [Fact]
        public void LaPageSuivanteSuitLEtatDeLaCentraleEtLesDroitsEtLeLoginEstRetenu()
        {
            Appli.Demarrer();
            Assert.Contains("== General configuration ==", Appli.Connecter());   // factory-new: the wizard (J4)

            Appli.Demarrer();
            Appli.Initialiser(null, Appli.Session(3, "GARDIEN", 0x10));   // right bit 4 only: time slots
            var ecran = Appli.Connecter("GARDIEN", "GARDIEN");
            Assert.Equal(3, Appli.Centrale.LoggedInSession);
            Assert.Contains("== Time slot management ==", ecran);

            ecran = Appli.Faire("menu", "tap 1", "tap 1", "wait 2500", "tap 1", "toggle 3");
            Assert.Contains("Login\n[1] [GARDIEN_]", ecran);       // from "<name> CONFIG.txt"
            Assert.Contains("Password\n[2] [GARDIEN_]", ecran);    // from SecureStorage
        }
    }
}
