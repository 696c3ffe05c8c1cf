/*
 * Covers relay commands, groups and the event history. State is set up by sending protocol
 * commands straight to the central with Execute. The screens are then driven through the menu, and
 * the central's stored groups and events are read back to check what the app wrote.
 */
using Xunit;
using m2000bt.Model.Data.ConfigurationCentrale;

namespace m2000bt.Tests
{
    // J5 relay commands, J13 groups, J14 event history, on a central already initialised.
    public class CommandesGroupesHistoriqueTests
    {
        // The central initialised as the wizard leaves it (SET_CONFIG_GENERALE), the list scanned again, then the login.
        static string DemarrerEtConnecter()
        {
            Appli.Demarrer();
            Appli.Initialiser();
            return Appli.Connecter();
        }

        [Fact]
        public void LesCommandesMontrentLesEntreesSortiesEtActiventLeRelais()
        {
            DemarrerEtConnecter();
            // Written to the central with command 0x35 before the commands page opens, so the page
            // reads this relay configuration when it loads.
            var relaisBistable = new byte[] { 1, 0, 2, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0 };
            Appli.Centrale.Execute(0x35, relaisBistable);
            var ecran = Appli.Faire("menu", "tap 3", "wait 700");
            Assert.Contains("== Commands ==", ecran);
            Assert.Contains("(Relay 1) image ic_led_off3.png", ecran);
            Assert.Contains("(VAL1) image ic_led_off3.png", ecran);   // idle inputs
            // Tapping relay 1 must light its LED, leave relay 2 off, and make the central log an
            // event of type 0x17 on relay index 0.
            ecran = Appli.Faire("tap 1", "wait 1200");
            Assert.Contains("(Relay 1) image ic_led_on3.png", ecran);
            Assert.Contains("(Relay 2) image ic_led_off3.png", ecran);
            Assert.Contains(Appli.Centrale.Events, e => e.Type == 0x17 && e.Relay == 0);
        }

        [Fact]
        public void EnModeMasterLesCommandesMontrentChaqueRelaisUneFois()
        {
            Appli.Demarrer();
            var generale = new ConfGenerale { _nom = "M2000BT" };
            // With the central in MASTER mode, relay 1 must appear exactly once on the commands
            // page.
            generale._modeCentrale.ModeEnum = m2000bt.Model.Constantes.ConfCentrale_Cst.E_ModeM2000.MASTER;
            Appli.Initialiser(generale);
            Appli.Connecter();
            var ecran = Appli.Faire("menu", "tap 3", "wait 700");
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(ecran, @"\(Relay 1\)"));
            Assert.Contains("[3] (Input status)", ecran);   // below the two relays
        }

        [Fact]
        public void UnGroupeCreePuisModifieEstGardeParLaCentraleEtListe()
        {
            DemarrerEtConnecter();
            // Menu item 6 opens the groups, and item 1 creates a new one. The test names it
            // ENTREE, picks the second slot entry and sets toggle 7, then edits the channels of
            // each relay in sub-pages 5 and 6.
            Appli.Faire("menu", "tap 6", "tap 1", "type 2 ENTREE", "pick 4 2", "toggle 7");
            var ecran = Appli.Faire("tap 5", "toggle 2", "toggle 5", "back", "tap 6", "toggle 1", "back");
            Assert.Contains("Relay 1 | B1 C2", ecran);   // relay 2's channel 1 leaves relay 1 as it was
            ecran = Appli.Faire("tap 9");
            Assert.Contains("Group created", ecran);
            ecran = Appli.Faire("tap 1");
            Assert.Contains("ENTREE | On", ecran);
            var g = Assert.Single(Appli.Centrale.Groups);
            Assert.Equal(new byte[] { 0x48, 0x10 }, g[..2]);   // relay 1: channel 2 + reader 1; relay 2: channel 1
            Assert.Equal(new byte[] { 0x01, 0x64 }, g[10..12]); // slot 1; conditional input, enabled, badge + remote

            // Reopening the group, renaming it and switching toggle 1 off must replace the stored
            // group rather than add one. The group stays single, and its bytes from offset 15 read
            // SORTIE.
            ecran = Appli.Faire("tap 1", "type 2 SORTIE", "toggle 1", "tap 9", "tap 1");
            Assert.Contains("SORTIE | Disabled", ecran);
            Assert.DoesNotContain("ENTREE", ecran);
            g = Assert.Single(Appli.Centrale.Groups);
            Assert.Equal("SORTIE", System.Text.Encoding.ASCII.GetString(g[15..]));
        }

        [Fact]
        public void UnGroupeToujoursValideReluDeLaCentraleLeResteALEcran()
        {
            Appli.Demarrer();
            // A default ConfGroup named TOUJOURS is written as group 0 with command 0x48 before
            // login.
            Appli.Initialiser(null, (0x48, new byte[] { 0 }.Concat(new ConfGroup { _nom = "TOUJOURS" }.ToByte()).ToArray())); // slot 255 sent on 4 bits
            Appli.Connecter();
            var ecran = Appli.Faire("menu", "tap 6", "tap 1");
            // The group's name and its <Always> slot label must come back unchanged from the
            // central's record.
            Assert.Contains("[TOUJOURS_]", ecran);
            Assert.Contains("Validity time slot: <Always>", ecran);
        }

        [Fact]
        public void LHistoriqueListeLesEvenementsParJourEtLesSauvegarde()
        {
            DemarrerEtConnecter();
            // Run with data 1 before the history read; that read is then expected to include a
            // forced opening on relay 2.
            Appli.Centrale.Execute(0x3A, new byte[] { 1 });
            // Menu item 7 opens the history, field 2 is set to 2, and tap 4 starts the read.
            var ecran = Appli.Faire("menu", "tap 7", "type 2 2", "tap 4", "wait 1000");
            Assert.Contains("# " + DateTime.Now.ToString("dd/MM/yyyy"), ecran);
            Assert.Contains("| Smartphone connection", ecran);
            Assert.Contains("| Relay 2 | Bluetooth forced opening", ecran);
            ecran = Appli.Toucher(ecran, "(Save");
            Assert.Contains("HISTO_M2000BT_", ecran);
            Appli.Faire("tap 1");
            // The saved file goes to Download under the folder that Appli sets as
            // EXTERNAL_STORAGE, and exactly one such file must exist.
            var fichier = Assert.Single(Directory.GetFiles(Path.Combine(Appli.Stockage, "Download"), "HISTO_M2000BT_*.txt"));
            var lignes = File.ReadAllLines(fichier).Where(l => l != "").ToArray();
            Assert.Equal(3, lignes.Length);   // header + login + relay 2
            // Fields are separated by semicolons, and the relay number 2 sits just before the
            // event label.
            Assert.EndsWith(";;;2;Bluetooth forced opening", lignes[1]);

            // the central refuses the request (its session ended): one alert, then the read ends and can be asked again
            Appli.Centrale.Execute(0x44, Appli.Nom("X").Concat(Appli.Nom("X")).ToArray());
            // Show re-renders the page so Toucher finds the read button's current number. Attendre
            // then polls in 250 ms steps, for up to 30 s, until the error alert appears.
            ecran = Appli.Attendre(Appli.Toucher(Appli.Faire("show"), "(Read the events"), "History read error");
            ecran = Appli.Faire("tap 1");
            Assert.DoesNotContain("History read error", ecran);
            // A second read must raise the same alert, which shows the first failed read ended
            // instead of staying in progress.
            Appli.Attendre(Appli.Toucher(ecran, "(Read the events"), "History read error");
            Appli.Faire("tap 1");
        }
    }
}
