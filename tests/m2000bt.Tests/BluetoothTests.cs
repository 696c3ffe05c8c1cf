/*
 * Drives BluetoothLib directly, not through the screen. One test scans, connects and sends two
 * login frames built with ProtocolZenvinix, checking that only the right password grants
 * administrator rights. The other checks that a device without the UART service, or a link lost
 * during connection, leaves no call waiting forever.
 */
using Xunit;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfigurationCentrale;
using Xamarin.Forms.Internals;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace m2000bt.Tests
{
    // Through the app's own BluetoothLib and ProtocolZenvinix, against the simulated central.
    public class BluetoothTests
    {
        /// <summary>
        /// Builds a CONNEXION frame with the login and password, which EncapsulationZenvinix wraps
        /// into the list it is given.
        /// </summary>
        static List<byte> Connexion(string login, string motDePasse)
        {
            var trame = new List<byte>();
            ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.CONNEXION, ProtocolZenvinix.addCMD_LoginPassToBytes(login, motDePasse), trame);
            return trame;
        }

        [Fact]
        public void LeScanTrouveLaCentraleEtSeulLeBonMotDePasseOuvreLaSessionAdministrateur()
        {
            Appli.Demarrer();
            var ble = BluetoothLib.Instance;
            // The whole exchange runs on the main thread through UiLoop.Invoke, so its awaits
            // resume there. Invoke returns the task, and the test thread then blocks on Result
            // while the main thread stays free to run the continuations.
            var (refus, accord) = UiLoop.Invoke(async () =>
            {
                ble._M2000List.Clear();
                await ble.StartScanDevice();
                await Task.Delay(500);
                await ble.StopScanDevice();
                var centrale = Assert.Single(ble._M2000List);
                // A factory-new central must be flagged as a first connection.
                Assert.True(centrale._isFirstConnexion);
                await ble.ConnectToDevice(centrale._device);
                Assert.True(ble._isDeviceConnected);
                // ADMI is one letter short, so the first reply must start with a NACK.
                var r1 = await ble.SendZenvinixDataOverBle(Connexion("ADMIN", "ADMI"));
                var r2 = await ble.SendZenvinixDataOverBle(Connexion("ADMIN", "ADMIN"));
                return (r1, r2);
            }).Result;
            Assert.Equal(ProtocolZenvinix_Cst.CMD_NACK, refus[0]);
            var droits = new ConfAppUsers();
            // The reply to the correct password must decode as profile 0 with every rights byte
            // equal to 0xFF.
            droits.UtilisateurFromByte(accord);
            Assert.Equal(0, droits._numProfil);
            Assert.All(droits._droitProfil, d => Assert.Equal(0xFF, d));
            UiLoop.Invoke(() => ble.DisconnectToDevice());
        }

        // A Bluetooth device that connects but has no UART service.
        sealed class AppareilSansUart : IDevice
        {
            public Guid Id { get; } = Guid.NewGuid();
            public string Name => "AUTRE";
            public int Rssi => -60;
            public IList<AdvertisementRecord> AdvertisementRecords { get; } = new List<AdvertisementRecord>();
            public Task<IService> GetServiceAsync(Guid id) => Task.FromResult<IService>(null);
            public Task<bool> UpdateRssiAsync() => Task.FromResult(true);
            public void Dispose() { }
        }

        [Fact]
        public void SansServiceUartOuSiLeLienTombePendantLaConnexionRienNeResteBloque()
        {
            Appli.Demarrer();
            Appli.Faire("wait 2500", "tap 1");   // the login page, which follows the loss of the link
            var ble = BluetoothLib.Instance;
            var centrale = Assert.Single(ble._M2000List)._device;

            // The connected handler is called directly on the thread pool, and the test allows it
            // 3 s to return.
            var sansUart = Task.Run(() => ble.Adapter_DeviceConnected(null, new DeviceEventArgs { Device = new AppareilSansUart() }));
            Assert.True(sansUart.Wait(3000), "the connection handler never returned");

            // Subscribed to DeviceConnected, this drops the central's link at the moment the app
            // is setting the connection up.
            EventHandler<DeviceEventArgs> perte = (s, e) => Appli.Centrale.DropLink();   // the link drops as it is set up
            CrossBluetoothLE.Current.Adapter.DeviceConnected += perte;
            // ConnectToDevice is started on the main thread and its task is given up to 15 s. The
            // handler is removed in finally so later tests are not affected, and the app must end
            // up reporting no connected device.
            try { Assert.True(UiLoop.Invoke(() => ble.ConnectToDevice(centrale)).Wait(15000), "the connection never ended"); }
            finally { CrossBluetoothLE.Current.Adapter.DeviceConnected -= perte; }
            Assert.False(ble._isDeviceConnected);
        }
    }
}
