/*
 * Runs the first-install wizard end to end on a factory-new central. It logs in with the default
 * ADMIN account, fills each wizard page through screen commands, then reads the central's stored
 * state directly to check what the app wrote. Last, it logs in with the new session to check the
 * wizard is not shown again.
 */
using System.Text;
using Xunit;

namespace m2000bt.Tests
{
    // J4: the first-install wizard on a factory-new central.
    public class AssistantPremiereInstallationTests
    {
        [Fact]
        public void LAssistantEcritSurLaCentraleCeQuiAEteSaisiEtNeRevientPasALaConnexionSuivante()
        {
            Appli.Demarrer();
            var ecran = Appli.Connecter();
            Assert.Contains("== General configuration ==", ecran);
            // Typing nothing into field 1 leaves the name empty, and the Next button must then not
            // be offered.
            Assert.DoesNotContain("(Next)", Appli.Faire("type 1"));   // an empty name
            ecran = Appli.Faire("type 1 Bureau", "toggle 2", "type 5 chef", "type 6 secret", "tap 8");
            Assert.Contains("Configure the time slots now?", ecran);
            // Time slot 1: its name and Monday 08:00-12:00.
            Appli.Faire("tap 1", "type 1 Matin", "tap 3", "time 1 08:00", "time 2 12:00", "back");
            ecran = Appli.Faire("tap 11", "wait 500");
            Assert.Contains("== Relay configuration ==", ecran);
            // Relay 1: timed, 5 s, normal slot 1 (the delay pickers appear with the timed mode).
            ecran = Appli.Faire("pick 2 2", "pick 5 5", "pick 7 1", "tap 14", "wait 500");
            Assert.Contains("== Group configuration ==", ecran);
            // Group 0: name, slot 1, channel 1 on relay 1.
            ecran = Appli.Faire("type 2 Personnel", "pick 4 2", "tap 5", "toggle 1", "back", "tap 9", "wait 500");
            Assert.Contains("== Central users ==", ecran);

            var c = Appli.Centrale;
            Assert.False(c.NotInitialised);
            // The central stores the name and the session credentials upper-cased: "Bureau" is
            // read back as BUREAU, and chef/secret as CHEF/SECRET.
            Assert.Equal("BUREAU", c.Name);
            Assert.Equal(("CHEF", "SECRET", 0xFFFFFFFFu, 0xFFFFFFFFu), c.Session(0));
            var plage = c.TimeSlot(1);
            // The first four bytes of slot 1 must match the Monday range entered above. The slot
            // name is stored as a length byte at offset 144, with its ASCII text from offset 145.
            Assert.Equal(new byte[] { 0xC8, 0, 12, 0 }, plage.Take(4));
            Assert.Equal("MATIN", Encoding.ASCII.GetString(plage, 145, plage[144]));
            Assert.Equal(new byte[] { 1, 0, 1, 0, 0, 5, 1, 0 }, c.Relays[0]);
            var groupe = Assert.Single(c.Groups);
            Assert.Equal(1 << 2, groupe[0]);   // channel 1 on relay 1
            Assert.Equal(1, groupe[10]);       // time slot 1
            Assert.Equal("PERSONNEL", Encoding.ASCII.GetString(groupe, 15, groupe[14]));

            // Logging in with the session the wizard wrote lands on the users page, not on the
            // general configuration, so the wizard does not come back.
            ecran = Appli.Reconnecter("chef", "secret");
            Assert.Contains("== Central users ==", ecran);
        }
    }
}
