using Android.App;
using Xunit;
using m2000bt.Model.Communication;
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
        public static readonly string Stockage = Path.Combine(Path.GetTempPath(), "m2000bt-tests-" + Environment.ProcessId);
        public static ConsoleScreen Ecran { get; private set; }
        public static SimulatedCentral Centrale => SimulatedCentral.Current;

        // garderStockage: a later start of the same phone (the files written so far are kept).
        public static string Demarrer(bool garderStockage = false)
        {
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Stockage);
            Deconnecter();
            if (!garderStockage && Directory.Exists(Stockage)) Directory.Delete(Stockage, true);
            Centrale.Reset();
            ((BleImplementation)CrossBluetoothLE.Current).SetState(BluetoothState.On);
            var avant = Xamarin.Forms.Application.Current;
            UiLoop.Invoke(() => Activity.Launch(typeof(m2000bt.Droid.SplashActivity)));
            Assert.True(SpinWait.SpinUntil(() => Xamarin.Forms.Application.Current != avant, 5000), "the splash did not start the app");
            Ecran = new ConsoleScreen(TextWriter.Null, on => ((BleImplementation)CrossBluetoothLE.Current).SetState(on ? BluetoothState.On : BluetoothState.Off), Centrale.PresentBadge);
            return Faire("show");
        }

        // Ends what a test before left going: its alerts, its link to the central (and the exchanges on it).
        public static void Deconnecter()
        {
            UiLoop.Start();
            UiLoop.Invoke(() => { foreach (var a in PendingAlert.Open.ToList()) a.Answer(false); });
            if (BluetoothLib.Instance._isDeviceConnected) UiLoop.Invoke(() => BluetoothLib.Instance.DisconnectToDevice());
            UiLoop.WaitIdle(3000);
        }

        public static string Faire(params string[] commandes)
        {
            string ecran = null;
            foreach (var c in commandes) ecran = Ecran.Execute(c);
            return ecran;
        }

        // Lets time pass until the screen shows the text (or, shown false, no longer shows it): a long exchange with the
        // central leaves the main thread idle between replies, so one wait of the screen may end before it does.
        public static string Attendre(string texte, bool montre = true, int maxMs = 30000)
        {
            var ecran = Faire("show");
            for (int t = 0; ecran.Contains(texte) != montre && t < maxMs; t += 250) ecran = Faire("wait 250");
            Assert.True(ecran.Contains(texte) == montre, ecran);
            return ecran;
        }

        // Logs in on the central listed first (after the scan) and returns the screen once the configuration is loaded.
        public static string Connecter(string login = "ADMIN", string motDePasse = "ADMIN")
        {
            Faire("wait 2500", "tap 1", "type 1 " + login, "type 2 " + motDePasse, "tap 4", "wait 1500");
            return Attendre("progress ", false);
        }
    }
}
