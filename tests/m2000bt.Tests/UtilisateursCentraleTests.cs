using System.Text.RegularExpressions;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using Xamarin.Forms.Internals;
using Xunit;

namespace m2000bt.Tests
{
    // J6-J9: the users of the central, from the users page the login lands on.
    public class UtilisateursCentraleTests : IDisposable
    {
        // The user closes the alerts left open, so that the next test starts without them.
        public void Dispose() { while (PendingAlert.Open.Count > 0) Appli.Faire("back"); }

        // An initialised central with group 0, written as the wizard writes them (J4), then the login.
        static string ConnecterCentraleInitialisee(bool antipassback, params UserInfo[] utilisateurs)
        {
            Appli.Demarrer();
            Assert.Equal(0x06, Appli.Centrale.Execute(0x39, new ConfGenerale { _nom = "M2000BT", _antipassback = antipassback }.ToByte().ToArray())[0]);
            Assert.Equal(0x06, Appli.Centrale.Execute(0x48, new byte[] { 0 }.Concat(new ConfGroup { _nom = "GROUPE 1" }.ToByte()).ToArray())[0]);
            foreach (var u in utilisateurs)
                Assert.Equal(0x06, Appli.Centrale.Execute(0x63, new byte[] { 0, 1 }.Concat(u.toByte()).ToArray())[0]);
            Assert.Contains("(Refresh the list)", Faire(Appli.Faire("wait 2500"), "tap", "(Refresh the list)")); // listed while still new: listed again
            var ecran = Appli.Connecter();
            Assert.Contains("== Central users ==", ecran);
            return ecran;
        }

        static UserInfo Utilisateur(uint id, string nom, string prenom) => new UserInfo { _numeroId = id, _nom = nom, _prenom = prenom };

        // The number of the item showing this text on the screen.
        static string No(string ecran, string texte) =>
            Regex.Match(ecran.Substring(ecran.LastIndexOf("\n== ")), @"^\[(\d+)\] [^\n]*" + Regex.Escape(texte), RegexOptions.Multiline).Groups[1].Value;

        // The screen once it shows this text: the central's answer comes after the screen is idle.
        static string Voir(string ecran, string texte)
        {
            for (int i = 0; i < 50 && !ecran.Contains(texte); i++) ecran = Appli.Faire("wait 100");
            Assert.Contains(texte, ecran);
            return ecran;
        }

        static string Faire(string ecran, string commande, string texte, string saisie = null) =>
            Appli.Faire(commande + " " + No(ecran, texte) + (saisie == null ? "" : " " + saisie));

        [Fact]
        public void DesUtilisateursAjoutesUnParBadgeEtPlusieursParNombreSontDansLaCentrale()
        {
            var ecran = ConnecterCentraleInitialisee(true);
            ecran = Faire(ecran, "tap", "(Add a user)");
            ecran = Faire(ecran, "tap", "(Read a badge)");
            Assert.Contains("Present the badge", ecran);
            Voir(Appli.Faire("badge 1234"), "[1] [1234_]");
            Appli.Faire("type 2 Dupont", "type 3 Jean", "toggle 5", "date 6 2027-03-15");
            Voir(Appli.Faire("tap 11"), "User(s) added");
            Appli.Faire("tap 1", "type 1 2000", "toggle 5", "type 7 3");
            Voir(Appli.Faire("tap 10"), "User(s) added");

            var u = Appli.Centrale.Users;
            Assert.Equal(new uint[] { 1234, 2000, 2001, 2002 }, u.Select(x => x.Id));
            Assert.Equal(("DUPONT", "JEAN", (ushort)0), (u[0].Name, u[0].FirstName, u[0].Group));
            Assert.Equal(new byte[] { 15 << 3 | 3 >> 1, (3 & 1) << 7 | 27 }, u[0].Record[10..12]); // valid until 2027-03-15
            Assert.All(u.Skip(1), x => Assert.Equal(new byte[] { 0xFF, 0xFF }, x.Record[10..12])); // permanent
        }

        [Fact]
        public void UnIdQuiExisteDejaEstRemplaceApresConfirmationSeulEtRefuseEnNombre()
        {
            var ecran = ConnecterCentraleInitialisee(false, Utilisateur(1235, "MARTIN", "PAUL"));
            ecran = Faire(ecran, "tap", "(Add a user)");
            Appli.Faire("type 1 1234", "type 2 Petit", "type 3 Zoe", "type 6 2");
            Voir(Appli.Faire("tap 9"), "user already exists"); // 1234-1235: 1235 exists, nothing is added
            Assert.Single(Appli.Centrale.Users);
            Appli.Faire("tap 1", "type 1 1235", "type 6 1");
            ecran = Voir(Appli.Faire("tap 9"), "This ID already exists");
            Voir(Faire(ecran, "tap", "(Yes)"), "User(s) added");
            Assert.Equal(("PETIT", "ZOE"), (Appli.Centrale.Users.Single().Name, Appli.Centrale.Users.Single().FirstName));
        }

        [Fact]
        public void UnUtilisateurTrouveParSonIdOuParcouruSeModifieEtSeSupprime()
        {
            var ecran = ConnecterCentraleInitialisee(false, Utilisateur(10, "DUPONT", "JEAN"), Utilisateur(20, "MARTIN", "PAUL"), Utilisateur(30, "DURAND", "ALICE"));
            Assert.DoesNotContain("Anti-passback", ecran); // the option is off
            ecran = Voir(Faire(ecran, "tap", "(Search by ID)"), "[DUPONT_]");
            ecran = Voir(Faire(ecran, "tap", "(Next)"), "[MARTIN_]");
            ecran = Voir(Faire(ecran, "tap", "(Next)"), "[DURAND_]");
            ecran = Voir(Faire(ecran, "tap", "(Previous)"), "[MARTIN_]");
            ecran = Appli.Faire("type 5 Paulo");
            Voir(Faire(ecran, "tap", "(Confirm)"), "User saved");
            Assert.Equal("PAULO", Appli.Centrale.Users[1].FirstName);

            ecran = Appli.Faire("tap 1", "type 2 30");
            ecran = Voir(Faire(ecran, "tap", "(Search)"), "[DURAND_]");
            ecran = Faire(ecran, "tap", "(Delete)");
            Voir(Faire(ecran, "tap", "(Yes)"), "Suppression réussie");
            Assert.Equal(new uint[] { 10, 20 }, Appli.Centrale.Users.Select(x => x.Id));
        }

        [Fact]
        public void DesUtilisateursTrouvesParLeNomSeParcourentSeModifientEtSeSuppriment()
        {
            var ecran = ConnecterCentraleInitialisee(false, Utilisateur(10, "DUPONT", "JEAN"), Utilisateur(20, "MARTIN", "PAUL"), Utilisateur(30, "DURAND", "ALICE"));
            ecran = Faire(ecran, "tap", "(Search by name)");
            Appli.Faire("type 2 du");
            ecran = Voir(Appli.Faire("tap 1"), "[DUPONT_]");
            ecran = Voir(Faire(ecran, "tap", "(Next)"), "[DURAND_]");
            ecran = Voir(Faire(ecran, "tap", "(Previous)"), "[DUPONT_]");
            ecran = Voir(Faire(ecran, "tap", "(Next)"), "[DURAND_]");
            ecran = Appli.Faire("type 5 Alicia");
            Voir(Faire(ecran, "tap", "(Confirm)"), "User saved");
            Assert.Equal("ALICIA", Appli.Centrale.Users[2].FirstName);
            ecran = Voir(Appli.Faire("tap 1", "tap 1"), "[DUPONT_]"); // saved: browsing starts again with a search
            ecran = Faire(ecran, "tap", "(Delete)");
            Voir(Faire(ecran, "tap", "(Yes)"), "Suppression réussie");
            Assert.Equal(new uint[] { 20, 30 }, Appli.Centrale.Users.Select(x => x.Id));
        }

        [Fact]
        public void LEtatAntipassbackDeTousLesUtilisateursRevientAMixte()
        {
            var entre = Utilisateur(10, "DUPONT", "JEAN");
            entre._recyclant = 1;
            var ecran = ConnecterCentraleInitialisee(true, entre, Utilisateur(20, "MARTIN", "PAUL"));
            ecran = Faire(ecran, "tap", "(Anti-passback mixed state)");
            Assert.Contains("mixed state", ecran);
            Voir(Faire(ecran, "tap", "(Yes)"), "Success");
            Assert.All(Appli.Centrale.Users, u => Assert.Equal(0, u.Record[4] >> 6));
        }
    }
}
