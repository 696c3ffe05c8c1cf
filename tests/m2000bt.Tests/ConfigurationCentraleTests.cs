using m2000bt.Model.Data.ConfigurationCentrale;
using Xunit;

namespace m2000bt.Tests
{
    // J18-J21: the Configuration page (general settings, factory reset, clearing the log, relays).
    public class ConfigurationCentraleTests
    {
        // A central initialised as the wizard (J4) leaves it: SET_CONFIG_GENERALE with the "not initialised" byte at 0.
        static void ConnecterSurCentraleInitialisee()
        {
            Appli.Demarrer();
            // An anti-passback time of 90 is written here so the check further down can show the
            // save keeps a field the page never shows.
            Appli.Initialiser(new ConfGenerale { _nom = "BUREAU", _antipassbacktime = 90 });
            Appli.Connecter();
        }

        [Fact]
        public void LesReglagesGenerauxEtLIdentifiantAdministrateurSontEnregistresEtRelusALaConnexionSuivante()
        {
            ConnecterSurCentraleInitialisee();
            // 21 characters go over the 20 allowed, so the field keeps BUREAU.
            var ecran = Appli.Faire("menu", "tap 9", "type 3 " + new string('N', 21));
            Assert.Contains("[BUREAU_]", ecran);   // a name over 20 characters is not taken
            Assert.DoesNotContain("(Confirm)", Appli.Faire("type 3"));   // an empty name
            ecran = Appli.Faire("type 3 Accueil", "toggle 5", "type 7 boss", "type 8 pass1", "tap 12", "wait 1500");
            Assert.Contains("Configuration saved", ecran);
            Assert.Equal("ACCUEIL", Appli.Centrale.Name);
            // The general configuration is read back raw, as the bytes the central holds.
            var generale = Appli.Centrale.Execute(0x38, new byte[] { 0 });
            Assert.Equal(2, generale.Last());   // encrypted remotes only
            // The value is two bytes, high byte first: 0 then 90 is 90.
            Assert.Equal(new byte[] { 0, 90 }, generale[^7..^5]);   // the anti-passback time the page doesn't show
            Assert.Equal(("BOSS", "PASS1"), (Appli.Centrale.Session(0).Login, Appli.Centrale.Session(0).Password));

            // Closes the "Configuration saved" alert before logging out.
            Appli.Faire("tap 1");
            Appli.Reconnecter("boss", "pass1");
            ecran = Appli.Faire("menu", "tap 9");
            Assert.Contains("[ACCUEIL_]", ecran);
            Assert.Contains("Encrypted remotes [x]", ecran);
            Assert.Contains("[BOSS_]", ecran);
        }

        [Fact]
        public void LaRemiseAZeroUsineRendLaCentraleNeuveEtRevientALAccueil()
        {
            ConnecterSurCentraleInitialisee();
            // The central is checked before the closing alert is answered.
            Appli.Faire("menu", "tap 9", "tap 10", "tap 1");
            var c = Appli.Centrale;
            Assert.True(c.NotInitialised);
            Assert.Equal("M2000BT", c.Name);
            Assert.Empty(c.Events);
            Assert.False(c.Connected);
            // After the alert the home page scans again and lists the central as new.
            var ecran = Appli.Faire("tap 1", "wait 2500");
            Assert.Contains("== Home ==", ecran);
            Assert.Contains("New central", ecran);
        }

        [Fact]
        public void EffacerLHistoriqueVideLesEvenementsDeLaCentrale()
        {
            ConnecterSurCentraleInitialisee();
            Assert.NotEmpty(Appli.Centrale.Events);   // the login
            var ecran = Appli.Faire("menu", "tap 9", "tap 11", "tap 1", "wait 500");
            Assert.Contains("Clear the history OK", ecran);
            Assert.Empty(Appli.Centrale.Events);
            ecran = Appli.Faire("tap 1", "menu", "tap 7", "tap 4", "wait 1500");
            Assert.Contains("No event in this period", ecran);
            Appli.Faire("tap 1");   // the read ends when the alert is closed
        }

        [Fact]
        public void LaConfigurationDesRelaisEstEnregistreeEtRelueALaConnexionSuivante()
        {
            ConnecterSurCentraleInitialisee();
            // Relay 1 bistable; relay 2 timed 1 min 30 s (its delay pickers then show), conditional input, forced slot "Always".
            var ecran = Appli.Faire("menu", "tap 9", "tap 2", "pick 4 1", "pick 9 2", "pick 11 1", "pick 12 30", "toggle 13", "pick 15 9", "tap 16", "wait 500");
            Assert.Contains("Configuration saved", ecran);
            // This is the same 8-byte record that the commands test writes for a bistable relay 1.
            Assert.Equal(new byte[] { 1, 0, 2, 0, 0, 0, 0, 0 }, Appli.Centrale.Relays[0]);
            // A time of 1 min 30 s is stored as 1 and 30 in bytes 4 and 5, not as 90 seconds. The
            // slot "Always" is stored as 255.
            Assert.Equal(new byte[] { 1, 1, 1, 0, 1, 30, 0, 255 }, Appli.Centrale.Relays[1]);

            Appli.Faire("tap 1");
            Appli.Reconnecter();
            ecran = Appli.Faire("menu", "tap 9", "tap 2");
            // These values come from the central after logging in again, not from the page's
            // earlier state.
            Assert.Contains("[4] pick Relay operating mode: <Bistable>", ecran);
            Assert.Contains("[9] pick Relay operating mode: <Timed>", ecran);
            Assert.Contains("[11] pick <01>", ecran);
            Assert.Contains("[12] pick <30>", ecran);
            Assert.Contains("[13] switch [x] on", ecran);
            Assert.Contains("[15] pick Forced opening time slot: <Always>", ecran);
        }
    }
}
