using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Xunit;
using m2000bt.Model.Communication;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace m2000bt.Tests
{
    // Starts the program as example/Launcher does (SplashActivity through the Android life cycle, on the app's main
    // thread), with a factory-new simulated central and an empty phone storage, and drives it through the screen.
    public static class Appli
    {
        /// <summary>
        /// The process id in the folder name keeps test processes running side by side from
        /// sharing, or deleting, one another's phone storage.
        /// </summary>
        public static readonly string Stockage = Path.Combine(Path.GetTempPath(), "m2000bt-tests-" + Environment.ProcessId);
        public static ConsoleScreen Ecran { get; private set; }
        public static SimulatedCentral Centrale => SimulatedCentral.Current;

        // garderStockage: a later start of the same phone (the files written so far are kept).
        public static string Demarrer(bool garderStockage = false)
        {
            // This is set before the splash is launched so that the app's storage paths resolve
            // under Stockage.
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Stockage);
            // The previous test's link and alerts are ended before the central is reset and before
            // its storage is deleted.
            Deconnecter();
            if (!garderStockage && Directory.Exists(Stockage)) Directory.Delete(Stockage, true);
            Centrale.Reset();
            ((BleImplementation)CrossBluetoothLE.Current).SetState(BluetoothState.On);
            // The Application from before the launch is kept, so the wait below ends only on the
            // one this launch builds.
            var avant = Xamarin.Forms.Application.Current;
            UiLoop.Invoke(() => Activity.Launch(typeof(m2000bt.Droid.SplashActivity)));
            Assert.True(SpinWait.SpinUntil(() => Xamarin.Forms.Application.Current != avant, 5000), "the splash did not start the app");
            // The screen's Bluetooth command switches the adapter state, and Busy lets its waits
            // follow the central's exchanges.
            Ecran = new ConsoleScreen(TextWriter.Null, on => ((BleImplementation)CrossBluetoothLE.Current).SetState(on ? BluetoothState.On : BluetoothState.Off), Centrale.PresentBadge, () => Centrale.Busy);
            return Faire("show");
        }

        // Ends what a test before left going: its alerts, its link to the central (and the exchanges on it).
        public static void Deconnecter()
        {
            // The alerts are iterated over a copy, because answering an alert can remove it from
            // Open. Every alert is answered false.
            UiLoop.Invoke(() => { foreach (var a in PendingAlert.Open.ToList()) a.Answer(false); });
            if (BluetoothLib.Instance._isDeviceConnected) UiLoop.Invoke(() => BluetoothLib.Instance.DisconnectToDevice());
            // This waits up to 3000 ms for the main thread to go idle, so the disconnection
            // finishes before the next launch.
            UiLoop.WaitIdle(3000);
        }

        public static string Faire(params string[] commandes)
        {
            string ecran = null;
            // Only the screen after the last command is returned. With no commands the result is
            // null.
            foreach (var c in commandes) ecran = Ecran.Execute(c);
            return ecran;
        }

        // The screen once it shows the text (or, shown false, no longer shows it), time passing: a long exchange with the
        // central leaves the main thread idle between replies, so one wait of the screen may end before it does.
        public static string Attendre(string ecran, string texte, bool montre = true)
        {
            // This polls every 250 ms for up to 30000 ms, about 120 waits. The assert then reports
            // the last screen it saw.
            for (int t = 0; ecran.Contains(texte) != montre && t < 30000; t += 250) ecran = Faire("wait 250");
            Assert.True(ecran.Contains(texte) == montre, ecran);
            return ecran;
        }

        // The number of the item showing this text on the screen (on the alert when one is open); tapping it.
        public static string No(string ecran, string texte) =>
            Regex.Match(ecran.Substring(ecran.LastIndexOf("\n== ")), @"^\[(\d+)\] [^\n]*" + Regex.Escape(texte), RegexOptions.Multiline).Groups[1].Value;

        /// <summary>
        /// No searches only from the last "\n== " heading, so the items of an open alert come
        /// before those of the page under it. Text that no item shows gives an empty number.
        /// </summary>
        public static string Toucher(string ecran, string texte) => Faire("tap " + No(ecran, texte));

        // The central as the wizard (J4) leaves it: SET_CONFIG_GENERALE ("not initialised" cleared, name M2000BT unless
        // given), then the commands given, each acknowledged; then the list is scanned again so that the app sees it so.
        public static void Initialiser(ConfGenerale generale = null, params (byte Cmd, byte[] Data)[] commandes)
        {
            // SET_CONFIG_GENERALE always goes first so that the later commands find the central
            // initialised. Each reply must start with 0x06, the acknowledgement.
            foreach (var (cmd, data) in commandes.Prepend(((byte)0x39, (generale ?? new ConfGenerale { _nom = "M2000BT" }).ToByte().ToArray())))
                Assert.Equal(0x06, Centrale.Execute(cmd, data)[0]);
            // The wait lets the current scan end, and "tap 2" refreshes the list so the app sees
            // the central's new state.
            Faire("wait 2500", "tap 2");
        }

        /// <summary>
        /// A length byte followed by ASCII, for example Nom("ADMIN") = { 5, 'A', 'D', 'M', 'I', 'N'
        /// }.
        /// </summary>
        public static byte[] Nom(string s) => new[] { (byte)s.Length }.Concat(Encoding.ASCII.GetBytes(s)).ToArray();

        // Session n (SET_CONFIG_USERS 0x45) with its login as password and the given rights (CONF1, big-endian).
        public static (byte, byte[]) Session(byte n, string login, uint droits) =>
            ((byte)0x45, new[] { n }.Concat(Nom(login)).Concat(Nom(login))
                .Concat(new[] { (byte)(droits >> 24), (byte)(droits >> 16), (byte)(droits >> 8), (byte)droits, (byte)0, (byte)0, (byte)0, (byte)0 }).ToArray());

        // A user as the app writes it (TRANSFERT_BLOC_INSERT_V3 0x63 takes a count, then the records).
        public static UserInfo Utilisateur(uint id, string nom, string prenom, ushort groupe = 0, DateTime? fin = null) =>
            new UserInfo { _numeroId = id, _nom = nom, _prenom = prenom, _numGroup = groupe, _rollingCode = 7, _isPermanent = fin == null, _finValidite = fin ?? DateTime.Now };

        /// <summary>
        /// The count is the two bytes 0 then 1, for the single record that follows.
        /// </summary>
        public static (byte, byte[]) Inserer(UserInfo u) => ((byte)0x63, new byte[] { 0, 1 }.Concat(u.toByte()).ToArray());

        // Logs in on the central listed first (after the scan) and returns the screen once the configuration is loaded.
        public static string Connecter(string login = "ADMIN", string motDePasse = "ADMIN") =>
            Attendre(Faire("wait 2500", "tap 1", "type 1 " + login, "type 2 " + motDePasse, "tap 4", "wait 1500"), "progress ", false);

        // The menu's Déconnexion, then the login again.
        public static string Reconnecter(string login = "ADMIN", string motDePasse = "ADMIN")
        {
            // No wait is needed after the logout, because Connecter starts with its own scan wait.
            Faire("menu", "tap 11", "tap 1");
            return Connecter(login, motDePasse);
        }
    }
}
