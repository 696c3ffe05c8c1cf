using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.Data.ConfPlagesHoraires;
using System.Text.RegularExpressions;
using Plugin.BLE;
using XF = Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace m2000bt.Tests
{
    // J10 export of the users, J11 full backup, J12 restore (menu Backup / restore).
    public class ExportSauvegardeRestaurationTests
    {
        // An initialised central "SITE1" with relays, a time slot, holidays, 2 groups and 3 users, arranged with the
        // commands the app sends; then the login.
        static void CentraleInitialiseeEtConnexion()
        {
            Appli.Demarrer();
            var plage = new PlageHoraire(); plage.initPlageHoraire(); plage._nom = "BUREAU";
            var tranche = plage._plage.ElementAt(0).ElementAt(0);
            (tranche._debut, tranche._fin, tranche._isEnable) = (new TimeSpan(8, 0, 0), new TimeSpan(17, 30, 0), true);
            Appli.Initialiser(new ConfGenerale { _nom = "SITE1" },
                (0x35, new ConfRelais { ModeEnum = ConfRelay_Cst.E_ModeRelai.TEMPORISE, _tempoRelais = TimeSpan.FromSeconds(5), _numPlgHorGestionNormale = 1, _numPlgHorOuvertureForcee = 2 }.ToByte()
                    .Concat(new ConfRelais { _isConditionnalInputEnable = true, ModeEnum = ConfRelay_Cst.E_ModeRelai.BISTABLE }.ToByte()).ToArray()),
                (0x34, new byte[] { 1 }.Concat(plage.ToByte()).ToArray()),
                (0x42, new byte[] { 1 }.Concat(new ConfJour(new DateTime(2000, 12, 25), true, true).ToBytes()).ToArray()),
                (0x72, new byte[] { 1, 1, 8, 25, 15, 8, 25 }.Concat(Enumerable.Repeat(new byte[] { 0, 1, 1, 0, 1, 1, 0 }, 4).SelectMany(p => p)).ToArray()),
                (0x48, new byte[] { 0 }.Concat(new ConfGroup { _nom = "GROUPE A", _numPlageHoraire = 1, _typeIdentifiant = ConfGroup_Cst.E_TypeIdentifiant.EMETTEUR }.ToByte()).ToArray()),
                (0x48, new byte[] { 1 }.Concat(new ConfGroup { _nom = "GROUPE B", _numPlageHoraire = 2, _isPassdroitEntreeConditionnelle = true }.ToByte()).ToArray()),
                Appli.Inserer(Appli.Utilisateur(2500, "DURAND", "LUC")), Appli.Inserer(Appli.Utilisateur(1001, "DUPONT", "JEAN")),
                Appli.Inserer(Appli.Utilisateur(1002, "MARTIN", "ANNE", 1, new DateTime(2027, 6, 30))));
            Appli.Connecter();
        }

        // What the central holds (users, groups, relays, slot 1, holidays), as text.
        static string Memoire(SimulatedCentral c) => string.Join(" ", c.Users.Select(u => u.Record).Concat(c.Groups).Concat(c.Relays)
            .Append(c.TimeSlot(1)).Concat(c.Days(false)).Append(c.Periods(false)).Select(Convert.ToHexString));

        // Each view of the page shown is in one layout only, the one that is its parent.
        static void UnParentParVue()
        {
            var page = (XF.ContentPage)UiLoop.Invoke(() => ((XF.NavigationPage)((XF.MasterDetailPage)XF.Application.Current.MainPage).Detail).CurrentPage);
            void Verifier(XF.Layout<XF.View> l) { foreach (var v in l.Children) { Assert.Same(l, v.Parent); if (v is XF.Layout<XF.View> k) Verifier(k); } }
            Verifier((XF.Layout<XF.View>)page.Content);
        }

        // Menu Backup / restore, button n, then "Yes": returns the screen and the file written (the newest of its kind).
        static (string Ecran, string[] Lignes) Sauvegarder(int bouton, string genre)
        {
            Appli.Faire("menu", "tap 5");
            UnParentParVue();
            var ecran = Appli.Attendre(Appli.Faire("tap " + bouton, "tap 1"), "== Success ==");
            var fichier = Directory.GetFiles(Path.Combine(Appli.Stockage, "Download"), genre + "_SITE1_" + DateTime.Now.ToString("yyyy_MM_dd") + "*.txt").Max();
            Appli.Faire("tap 1");
            return (ecran, File.ReadAllLines(fichier));
        }

        // Menu Backup / restore, button n (load users / load all), first file of the list, "Yes", the work until its end, "OK".
        static string Restaurer(int bouton)
        {
            Assert.Single(Regex.Matches(Appli.Faire("menu", "tap 5", "tap " + bouton), "Choose a file"));   // the file list's label, once
            var ecran = Appli.Attendre(Appli.Faire("tap 2", "tap 1"), "== Success ==");
            Appli.Faire("tap 1");
            return ecran;
        }

        [Fact]
        public void LExportEcritUneLigneParUtilisateurDeLaCentraleDansLeDossierDownload()
        {
            CentraleInitialiseeEtConnexion();
            var (ecran, lignes) = Sauvegarder(1, "USERS");
            Assert.Contains("== Success ==", ecran);
            Assert.Equal(4, lignes.Length);   // the header, then the users in the central's order
            Assert.StartsWith("DUPONT;JEAN;1001;0;7;0;0;0;", lignes[1]);
            Assert.Equal("MARTIN;ANNE;1002;0;7;0;0;1;30/06/2027;0", lignes[2]);
            Assert.EndsWith(";1", lignes[3]);
            // the wait page of a badge read (menu Users, Add a user, Read a badge) shows its text once
            Assert.Single(Regex.Matches(Appli.Faire("menu", "tap 4", "tap 1", "tap 8"), "Present the badge"));
            Appli.Attendre(Appli.Faire("badge 1234"), "[1] [1234_]");
        }

        [Fact]
        public void LaSauvegardeCompleteEcritLesUtilisateursEtToutLaConfigurationParSection()
        {
            CentraleInitialiseeEtConnexion();
            var (ecran, lignes) = Sauvegarder(3, "BACKUP");
            Assert.Contains("== Success ==", ecran);
            Assert.Equal(new[] { "#UTILISATEURS", "#GENERALE", "#RELAIS", "#PLAGESHORAIRES", "#JOURSFERIES", "#PERIODESFERIEES", "#JOURSSPECIAUX", "#PERIODESPECIAUX", "#GROUPES", "#FIN" },
                lignes.Where(l => l.StartsWith("#")));
            string Section(string nom, int i) => lignes[Array.IndexOf(lignes, nom) + 1 + i];
            Assert.Equal("MARTIN;ANNE;1002;0;7;0;0;1;30/06/2027;0", Section("#UTILISATEURS", 1));
            Assert.Equal("SITE1;C4F0A2B12000;768;3;ADMIN;ADMIN;0", Section("#GENERALE", 0));
            Assert.Equal("1;1;2;0;0;00:00:00;", Section("#RELAIS", 1));
            Assert.StartsWith("0;BUREAU;1;1; J0; T0;08:00:00;17:30:00;1; T1;", Section("#PLAGESHORAIRES", 0));
            Assert.Equal("0;1;1;25/12/2000", Section("#JOURSFERIES", 0));
            Assert.Equal("0;1;0;01/08/2025;15/08/2025", Section("#PERIODESFERIEES", 0));
            Assert.Equal("1;GROUPE B;2;2;0;1;1;4095;0;0;0;0;0;0;0;0;", Section("#GROUPES", 1));
        }

        [Fact]
        public void UneRestaurationCompleteDansUneCentraleNeuveLuiRendCeQueLeFichierContenait()
        {
            CentraleInitialiseeEtConnexion();
            var c = Appli.Centrale;
            var avant = Memoire(c);
            var (_, fichier) = Sauvegarder(3, "BACKUP");
            c.Reset();                                   // the central is back to factory contents; the app is still logged in
            Assert.Contains("== Success ==", Restaurer(4));
            Assert.False(c.NotInitialised);
            Assert.Equal("SITE1", c.Name);
            Assert.Equal(avant, Memoire(c));
            // read back through the app: log in again and save again
            Appli.Reconnecter();
            Assert.Equal(fichier, Sauvegarder(3, "BACKUP").Lignes);
        }

        [Fact]
        public void UneRestaurationDesSeulsUtilisateursRemplaceLaBaseEtGardeLaConfiguration()
        {
            CentraleInitialiseeEtConnexion();
            var c = Appli.Centrale;
            var avant = Memoire(c);
            Sauvegarder(1, "USERS");
            c.Execute(0x2F, new byte[] { 0, 0x03, 0xE9 });                                        // 1001 deleted
            var (cmd, nouveau) = Appli.Inserer(Appli.Utilisateur(3000, "NOUVEAU", "X"));
            c.Execute(cmd, nouveau);
            var modifiee = Memoire(c);                                                           // Cancel before the sending: nothing changes
            Appli.Attendre(Appli.Faire("menu", "tap 5", "tap 2", "tap 2", "tap 1"), "Sorting the users...");
            Appli.Attendre(Appli.Faire("tap 1"), "(Load the database Users)");
            Assert.Equal(modifiee, Memoire(c));
            Assert.Contains("== Success ==", Restaurer(2));
            Assert.Equal(avant, Memoire(c));
        }

        [Fact]
        public void UneRestaurationCompleteAnnuleeOuRateeNeTouchePasALaCentrale()
        {
            CentraleInitialiseeEtConnexion();
            var c = Appli.Centrale;
            var (_, lignes) = Sauvegarder(3, "BACKUP");
            var fichier = Directory.GetFiles(Path.Combine(Appli.Stockage, "Download"), "BACKUP_*.txt").Single();
            string Page(string ecran) => Appli.Attendre(ecran, "(Load the database (full))");
            // Cancel while the file is being loaded into the central: the users it holds are kept
            Appli.Attendre(Appli.Faire("menu", "tap 5", "tap 4", "tap 2", "tap 1"), "Loading into the central...");
            Page(Appli.Faire("tap 1"));
            Assert.Equal(3, c.Users.Count);
            // a malformed general section: the check pass stops the restore, nothing is sent
            File.WriteAllLines(fichier, lignes.Select(l => l.StartsWith("SITE1;") ? "SITE1;C4F0A2B12000" : l));
            c.Reset();
            Appli.Attendre(Appli.Faire("menu", "tap 5", "tap 4", "tap 2", "tap 1"), "\nLoad the database\n");
            Page(Appli.Faire("tap 1"));
            Assert.True(c.NotInitialised);
            Assert.Empty(c.Users);
            // no answer from the central (Bluetooth switched off once the file is checked): each section says so, the
            // days' one stops the restore
            File.WriteAllLines(fichier, lignes);
            Appli.Faire("menu", "tap 5", "tap 4", "tap 2", "tap 1");
            var ecran = Appli.Faire("bluetooth off");
            for (int t = 0; !ecran.Contains("SET_JOUR_FERIE") && !ecran.Contains("\nLoad the database\n") && t < 30000; t += 250)
                ecran = Appli.Faire(ecran.Contains("[1] (OK)") ? "tap 1" : "wait 250");
            Assert.Contains("SET_JOUR_FERIE) Check SIGNAL POWER", ecran);
            Assert.DoesNotContain("[1] (OK)", Appli.Faire("tap 1", "wait 1000"));
        }
    }
}
