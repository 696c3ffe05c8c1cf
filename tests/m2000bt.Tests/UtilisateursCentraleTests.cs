/*
 * These tests check the central's user management through the app's screens. A helper starts the
 * app and initialises the central with a general configuration and a list of insert commands,
 * putting group 0 before the users. It then logs in and expects the users page. The tests add
 * users one at a time by badge and several at once by count, and check what happens when an ID
 * already exists. They also find users by ID or by name, browse, modify and delete them, and reset
 * the anti-passback state of all users. After each step they read Appli.Centrale.Users, whose
 * records are checked byte by byte.
 */
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using Xunit;

namespace m2000bt.Tests
{
    // J6-J9: the users of the central, from the users page the login lands on.
    public class UtilisateursCentraleTests
    {
        // An initialised central with group 0, written as the wizard writes them (J4), then the login.
        static string ConnecterCentraleInitialisee(bool antipassback, params UserInfo[] utilisateurs)
        {
            Appli.Demarrer();
            // The group record is placed ahead of every user insertion. It is command 0x48
            // carrying a byte 0 followed by the bytes of group "GROUPE 1".
            Appli.Initialiser(new ConfGenerale { _nom = "M2000BT", _antipassback = antipassback },
                utilisateurs.Select(Appli.Inserer).Prepend(((byte)0x48, new byte[] { 0 }.Concat(new ConfGroup { _nom = "GROUPE 1" }.ToByte()).ToArray())).ToArray());
            var ecran = Appli.Connecter();
            Assert.Contains("== Central users ==", ecran);
            return ecran;
        }

        [Fact]
        public void DesUtilisateursAjoutesUnParBadgeEtPlusieursParNombreSontDansLaCentrale()
        {
            // Anti-passback is on here, so the page also offers its option.
            var ecran = ConnecterCentraleInitialisee(true);
            ecran = Appli.Toucher(ecran, "(Add a user)");
            ecran = Appli.Toucher(ecran, "(Read a badge)");
            Assert.Contains("Present the badge", ecran);
            // The badge read fills the ID field with 1234.
            Appli.Attendre(Appli.Faire("badge 1234"), "[1] [1234_]");
            Assert.DoesNotContain("(Add)", Appli.Faire("type 3 Jean", "type 2 " + new string('D', 21)));   // a last name over 20 letters
            // Toggle 5 and field 6 give this user an end date, while the later batch stays
            // permanent.
            Appli.Faire("type 2 Dupont", "toggle 5", "date 6 2027-03-15");
            Appli.Attendre(Appli.Faire("tap 11"), "User(s) added");
            // From ID 2000, a count of 3 adds IDs 2000, 2001 and 2002.
            Appli.Faire("tap 1", "type 1 2000", "toggle 5", "type 7 3");
            Appli.Attendre(Appli.Faire("tap 10"), "User(s) added");

            var u = Appli.Centrale.Users;
            // The users come back sorted by ID, with the badge user first.
            Assert.Equal(new uint[] { 1234, 2000, 2001, 2002 }, u.Select(x => x.Id));
            Assert.Equal(("DUPONT", "JEAN", (ushort)0), (u[0].Name, u[0].FirstName, u[0].Group));
            // Byte 10 holds the day shifted left by 3 plus the month's high bits: 15 << 3 | 1 =
            // 121. Byte 11 holds the month's low bit at bit 7 with 27 below it: 128 | 27 = 155.
            Assert.Equal(new byte[] { 15 << 3 | 3 >> 1, (3 & 1) << 7 | 27 }, u[0].Record[10..12]); // valid until 2027-03-15
            Assert.All(u.Skip(1), x => Assert.Equal(new byte[] { 0xFF, 0xFF }, x.Record[10..12])); // permanent
        }

        [Fact]
        public void UnIdQuiExisteDejaEstRemplaceApresConfirmationSeulEtRefuseEnNombre()
        {
            var ecran = ConnecterCentraleInitialisee(false, Appli.Utilisateur(1235, "MARTIN", "PAUL"));
            ecran = Appli.Toucher(ecran, "(Add a user)");
            Appli.Faire("type 1 1234", "type 2 Petit", "type 3 Zoe", "type 6 2");
            Appli.Attendre(Appli.Faire("tap 9"), "user already exists"); // 1234-1235: 1235 exists, nothing is added
            // The refused range leaves only the user already present.
            Assert.Single(Appli.Centrale.Users);
            // A single ID that already exists asks for confirmation instead of being refused, and
            // Yes overwrites it.
            Appli.Faire("tap 1", "type 1 1235", "type 6 1");
            ecran = Appli.Attendre(Appli.Faire("tap 9"), "This ID already exists");
            Appli.Attendre(Appli.Toucher(ecran, "(Yes)"), "User(s) added");
            Assert.Equal(("PETIT", "ZOE"), (Appli.Centrale.Users.Single().Name, Appli.Centrale.Users.Single().FirstName));
        }

        [Fact]
        public void UnUtilisateurTrouveParSonIdOuParcouruSeModifieEtSeSupprime()
        {
            var ecran = ConnecterCentraleInitialisee(false, Appli.Utilisateur(10, "DUPONT", "JEAN"), Appli.Utilisateur(20, "MARTIN", "PAUL", fin: new DateTime(2027, 3, 15)), Appli.Utilisateur(30, "DURAND", "ALICE"));
            Assert.DoesNotContain("Anti-passback", ecran); // the option is off
            // The search by ID starts at the lowest ID, and Next and Previous step through the
            // users in ID order.
            ecran = Appli.Attendre(Appli.Toucher(ecran, "(Search by ID)"), "[DUPONT_]");
            ecran = Appli.Attendre(Appli.Toucher(ecran, "(Next)"), "[MARTIN_]");
            ecran = Appli.Attendre(Appli.Toucher(ecran, "(Next)"), "[DURAND_]");
            ecran = Appli.Attendre(Appli.Toucher(ecran, "(Previous)"), "[MARTIN_]");
            // Confirm appears only once a field has changed.
            Assert.DoesNotContain("(Confirm)", ecran);
            ecran = Appli.Faire("date 8 2027-06-30");   // the end date alone
            Appli.Attendre(Appli.Toucher(ecran, "(Confirm)"), "User saved");
            // For 2027-06-30: 30 << 3 | 6 >> 1 = 243 and (6 & 1) << 7 | 27 = 27.
            Assert.Equal(new byte[] { 30 << 3 | 6 >> 1, (6 & 1) << 7 | 27 }, Appli.Centrale.Users[1].Record[10..12]);
            ecran = Appli.Faire("tap 1", "type 5 Paulo");
            Appli.Attendre(Appli.Toucher(ecran, "(Confirm)"), "User saved");
            Assert.Equal("PAULO", Appli.Centrale.Users[1].FirstName);

            ecran = Appli.Faire("tap 1", "type 2 30");
            ecran = Appli.Attendre(Appli.Toucher(ecran, "(Search)"), "[DURAND_]");
            ecran = Appli.Toucher(ecran, "(Delete)");
            Appli.Attendre(Appli.Toucher(ecran, "(Yes)"), "Suppression réussie");
            // Only ID 30 was removed, and the other two keep their order.
            Assert.Equal(new uint[] { 10, 20 }, Appli.Centrale.Users.Select(x => x.Id));
        }

        [Fact]
        public void DesUtilisateursTrouvesParLeNomSeParcourentSeModifientEtSeSuppriment()
        {
            var ecran = ConnecterCentraleInitialisee(false, Appli.Utilisateur(10, "DUPONT", "JEAN"), Appli.Utilisateur(20, "MARTIN", "PAUL"), Appli.Utilisateur(30, "DURAND", "ALICE"));
            ecran = Appli.Toucher(ecran, "(Search by name)");
            // The lower-case "du" matches both DUPONT and DURAND but not MARTIN, and browsing then
            // stays within those matches.
            Appli.Faire("type 2 du");
            ecran = Appli.Attendre(Appli.Faire("tap 1"), "[DUPONT_]");
            ecran = Appli.Attendre(Appli.Toucher(ecran, "(Next)"), "[DURAND_]");
            ecran = Appli.Attendre(Appli.Toucher(ecran, "(Previous)"), "[DUPONT_]");
            ecran = Appli.Attendre(Appli.Toucher(ecran, "(Next)"), "[DURAND_]");
            ecran = Appli.Faire("type 5 Alicia");
            Appli.Attendre(Appli.Toucher(ecran, "(Confirm)"), "User saved");
            // Users[2] is ID 30, the one browsed to and changed.
            Assert.Equal("ALICIA", Appli.Centrale.Users[2].FirstName);
            ecran = Appli.Attendre(Appli.Faire("tap 1", "tap 1"), "[DUPONT_]"); // saved: browsing starts again with a search
            ecran = Appli.Toucher(ecran, "(Delete)");
            Appli.Attendre(Appli.Toucher(ecran, "(Yes)"), "Suppression réussie");
            Assert.Equal(new uint[] { 20, 30 }, Appli.Centrale.Users.Select(x => x.Id));

            // 51 users of the same name: Next shows each of them, past the fiftieth
            Assert.Equal(0x06, Appli.Centrale.Execute(0x63, new byte[] { 0, 51 }.Concat(Appli.Utilisateur(100, "LEROY", "LUC").toByte()).ToArray())[0]);
            ecran = Appli.Attendre(Appli.Faire("tap 1", "type 2 le", "tap 1"), "[100_]");
            // Stepping with Next reaches every one of the 51 matches, not only the first fifty.
            for (int id = 101; id <= 150; id++) ecran = Appli.Attendre(Appli.Toucher(ecran, "(Next)"), "[" + id + "_]");
        }

        [Fact]
        public void LEtatAntipassbackDeTousLesUtilisateursRevientAMixte()
        {
            var entre = Appli.Utilisateur(10, "DUPONT", "JEAN");
            // One user starts with _recyclant set to 1, so at least one record differs from the
            // state being restored.
            entre._recyclant = 1;
            var ecran = ConnecterCentraleInitialisee(true, entre, Appli.Utilisateur(20, "MARTIN", "PAUL"));
            ecran = Appli.Toucher(ecran, "(Anti-passback mixed state)");
            Assert.Contains("mixed state", ecran);
            Appli.Attendre(Appli.Toucher(ecran, "(Yes)"), "Success");
            // After the reset, the two top bits of byte 4 are zero in every user's record.
            Assert.All(Appli.Centrale.Users, u => Assert.Equal(0, u.Record[4] >> 6));
        }
    }
}
