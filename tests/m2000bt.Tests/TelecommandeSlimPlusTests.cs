/*
 * The app is driven through scripted screen actions (menu, tap, type, wait), and the simulated
 * central's event log and user table are checked after each step. The first test reads the
 * remote's ID from the screen and presses it while the central has no matching user, then again
 * after inserting that user directly. It then edits the user page and tries a badge read with no
 * central link. The second test logs in to an initialised central first and reads a badge there.
 */
using System.Text.RegularExpressions;
using m2000bt.Model.Base;
using Xunit;

namespace m2000bt.Tests
{
    // The SlimPlus remote page (menu of Home): the phone's own badge number pressed on the central, and the user page.
    public class TelecommandeSlimPlusTests
    {
        [Fact]
        public void LaTelecommandeEstRefuseePuisAccepteeQuandSonNumeroEstUnUtilisateur()
        {
            Appli.Demarrer();
            var ecran = Appli.Faire("menu", "tap 6", "wait 2500");
            // The digits after "ID " are the number the central later reports in its events.
            uint id = uint.Parse(Regex.Match(ecran, @"ID (\d+)").Groups[1].Value);
            Assert.Contains("(M2000BT)", ecran);

            ecran = Appli.Faire("tap 2", "wait 500");
            Assert.Contains("Invalid remote", ecran);
            var ev = Appli.Centrale.Events.Last();
            // A press before the user exists is logged as RADIO_NON_VALIDE with this ID on channel
            // 1.
            Assert.Equal(((byte)ConstEvenement.Event.RADIO_NON_VALIDE, id, (byte)1), (ev.Type, ev.Id, ev.Channel));

            // the user the app would add (TRANSFERT_BLOC_INSERT_V3): 1 user, permanent, group 0
            var user = new byte[] { 0, 1, (byte)(id >> 16), (byte)(id >> 8), (byte)id, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0, 0, 1, (byte)'A', 1, (byte)'B' };
            // Bytes 2 to 4 hold the ID high byte first, e.g. 4321 gives 0x00, 0x10, 0xE1. The
            // reply's first byte must be 0x06 for the insertion to count.
            Assert.Equal(0x06, Appli.Centrale.Execute(0x63, user)[0]);
            Appli.Faire("tap 1", "tap 3", "wait 500");
            ev = Appli.Centrale.Events.Last();
            // The same ID pressed from another key is now logged as RADIO_VALIDE on channel 2.
            Assert.Equal(((byte)ConstEvenement.Event.RADIO_VALIDE, id, (byte)2), (ev.Type, ev.Id, ev.Channel));

            // The names are typed in lower case and read back in upper case.
            Appli.Faire("tap 6", "type 1 Dupont", "type 2 Jean", "tap 4", "back");
            ecran = Appli.Faire("tap 6");
            Assert.Contains("[DUPONT_]", ecran);
            Assert.Contains("[JEAN_]", ecran);

            // Read a badge without a link to the central: the failure is told
            ecran = Appli.Attendre(Appli.Toucher(ecran, "(Read a badge)"), "BLUETOOTH CODE TM 01");
            Appli.Attendre(Appli.Toucher(ecran, "(OK)"), "No badge read");
        }

        [Fact]
        public void LaPageUtilisateurLitUnBadgeSurLaCentraleConnectee()
        {
            Appli.Demarrer();
            Appli.Initialiser();
            Appli.Connecter();
            var ecran = Appli.Faire("menu");
            // The menu entry is found by its label on the screen instead of a fixed number.
            ecran = Appli.Faire("tap " + Appli.No(ecran, "SlimPlus remote"), "wait 2500", "tap 6");
            Appli.Toucher(ecran, "(Read a badge)");
            // The simulated badge 4321 must appear in the page's badge field.
            Appli.Attendre(Appli.Faire("badge 4321"), "  4321");
        }
    }
}
