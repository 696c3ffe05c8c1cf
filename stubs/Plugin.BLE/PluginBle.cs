// Stand-in for Plugin.BLE, written for this project from its callers (bluetooth/BluetoothLib.cs, CentralListData.cs):
// only the members the project calls. There is no Bluetooth here: a scan finds the one simulated M2000 central
// (SimulatedCentral.cs), the UART service's TX writes go to it and its answers come back as RX notifications.
// Stand-in-only members (not in the real package):
//   BleImplementation.SetState(BluetoothState) - the screen's "bluetooth on|off"; leaving On drops the link and
//     empties scans. Reach it as ((BleImplementation)CrossBluetoothLE.Current).SetState(...).
//   SimulatedCentral.Current and its members (memory, Reset, DropLink, PresentBadge, Execute): see SimulatedCentral.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE.Abstractions
{
    public enum BluetoothState { On, Off }
    public enum CharacteristicWriteType { WithResponse }

    public struct ConnectParameters
    {
        public ConnectParameters(bool autoConnect = false, bool forceBleTransport = false) { }
    }

    public class AdvertisementRecord
    {
        public AdvertisementRecord(byte[] data) { Data = data; }
        public byte[] Data { get; }
    }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    public enum ScanMode { LowLatency }

    public interface IBluetoothLE
    {
        event EventHandler<BluetoothStateChangedArgs> StateChanged;
        BluetoothState State { get; }
        bool IsAvailable { get; }
        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        event EventHandler<DeviceEventArgs> DeviceDiscovered;
        event EventHandler<DeviceEventArgs> DeviceConnected;
        event EventHandler<DeviceEventArgs> DeviceDisconnected;
        event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;
        ScanMode ScanMode { get; set; }
        int ScanTimeout { get; set; }
        IReadOnlyList<IDevice> DiscoveredDevices { get; }
        IReadOnlyList<IDevice> ConnectedDevices { get; }
        Task StartScanningForDevicesAsync();
        Task StopScanningForDevicesAsync();
        Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default);
        Task DisconnectDeviceAsync(IDevice device);
        List<IDevice> GetSystemConnectedOrPairedDevices();
    }

    public interface IDevice : IDisposable
    {
        Guid Id { get; }
        string Name { get; }
        int Rssi { get; }
        IList<AdvertisementRecord> AdvertisementRecords { get; }
        Task<IService> GetServiceAsync(Guid id);
        Task<bool> UpdateRssiAsync();
    }

    public interface IService
    {
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;
        CharacteristicWriteType WriteType { get; set; }
        bool CanWrite { get; }
        bool CanUpdate { get; }
        byte[] Value { get; }
        Task<bool> WriteAsync(byte[] data);
        Task StartUpdatesAsync();
        Task StopUpdatesAsync();
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    public class DeviceEventArgs : System.EventArgs { public IDevice Device { get; set; } }
    public class DeviceErrorEventArgs : DeviceEventArgs { }
    public class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        public CharacteristicUpdatedEventArgs(ICharacteristic characteristic) { Characteristic = characteristic; }
        public ICharacteristic Characteristic { get; }
    }
    public class BluetoothStateChangedArgs : System.EventArgs { }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    public class DeviceConnectionException : Exception
    {
        public DeviceConnectionException(string message) : base(message) { }
    }
}

namespace Plugin.BLE.Abstractions.Extensions
{
    // The project imports this namespace without using anything from it.
    public static class AdapterExtension { }
}

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        public static IBluetoothLE Current { get; } = new BleImplementation();
    }

    public sealed class BleImplementation : IBluetoothLE
    {
        internal readonly SimAdapter SimAdapter;
        internal BleImplementation() { SimAdapter = new SimAdapter(this); }
        public event EventHandler<BluetoothStateChangedArgs> StateChanged;
        public BluetoothState State { get; private set; } = BluetoothState.On;
        public bool IsAvailable => true;
        public IAdapter Adapter => SimAdapter;

        /// <summary>Stand-in only: switches the phone's Bluetooth. Leaving On loses the link to the central.</summary>
        public void SetState(BluetoothState state)
        {
            if (State == state) return;
            State = state;
            if (state != BluetoothState.On) SimAdapter.LinkLost();
            StateChanged?.Invoke(this, new BluetoothStateChangedArgs());
        }
    }

    internal sealed class SimAdapter : IAdapter
    {
        readonly BleImplementation _ble;
        readonly List<IDevice> _discovered = new List<IDevice>();
        SimDevice _connected;
        TaskCompletionSource<bool> _scan;
        internal SimAdapter(BleImplementation ble) { _ble = ble; }

        public event EventHandler<DeviceEventArgs> DeviceDiscovered, DeviceConnected, DeviceDisconnected;
        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;
        public ScanMode ScanMode { get; set; }
        public int ScanTimeout { get; set; } = 10000;
        public IReadOnlyList<IDevice> DiscoveredDevices { get { lock (_discovered) return _discovered.ToArray(); } }
        public IReadOnlyList<IDevice> ConnectedDevices => _connected == null ? new IDevice[0] : new IDevice[] { _connected };
        /// <summary>
        /// Only the connected central is listed here; Plugin.BLE on Android also returns bonded
        /// devices.
        /// </summary>
        public List<IDevice> GetSystemConnectedOrPairedDevices() => ConnectedDevices.ToList();

        // The central advertises while it has no link; it shows up at once, well within the app's 2 s scan.
        public Task StartScanningForDevicesAsync()
        {
            _scan?.TrySetResult(true);
            lock (_discovered) _discovered.Clear();
            if (_ble.State != BluetoothState.On) return Task.CompletedTask;
            var scan = _scan = new TaskCompletionSource<bool>();
            Task.Delay(Math.Max(ScanTimeout, 1)).ContinueWith(_ => scan.TrySetResult(true));
            if (_connected == null)
            {
                var device = new SimDevice(SimulatedCentral.Current);
                lock (_discovered) _discovered.Add(device);
                DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = device });
            }
            return scan.Task;
        }

        public Task StopScanningForDevicesAsync()
        {
            _scan?.TrySetResult(true);
            return Task.CompletedTask;
        }

        public Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default)
        {
            if (_ble.State != BluetoothState.On || !(device is SimDevice sim))
                throw new DeviceConnectionException("Could not connect to the device");
            if (_connected != sim)
            {
                _connected = sim;
                sim.Central.Connect();
            }
            DeviceConnected?.Invoke(this, new DeviceEventArgs { Device = sim });
            return Task.CompletedTask;
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            var d = device == null ? null : Drop(device);
            if (d != null) DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = d });
            return Task.CompletedTask;
        }

        internal void LinkLost()
        {
            var d = Drop();
            if (d != null) DeviceConnectionLost?.Invoke(this, new DeviceErrorEventArgs { Device = d });
        }

        // Ends the link to the connected device (only if it is 'only', when given) and returns it; null when there was none.
        SimDevice Drop(IDevice only = null)
        {
            var d = _connected;
            if (d == null || only != null && d != only) return null;
            _connected = null;
            d.Central.Disconnect();
            return d;
        }

        internal bool IsConnected(SimDevice d) => _connected == d && d != null;
    }

    internal sealed class SimDevice : IDevice
    {
        internal readonly SimulatedCentral Central;
        internal SimDevice(SimulatedCentral central) { Central = central; }
        public Guid Id => Central.DeviceId;
        public string Name => Central.Name;
        /// <summary>
        /// The value is fixed here, and UpdateRssiAsync never changes it; Plugin.BLE reads the RSSI
        /// from the device.
        /// </summary>
        public int Rssi => -58;
        // [0] flags, [1] manufacturer data: 2 bytes company id, "not initialised" flag, id 0x6D35DE4C big-endian.
        public IList<AdvertisementRecord> AdvertisementRecords => new List<AdvertisementRecord>
        {
            new AdvertisementRecord(new byte[] { 0x06 }),
            new AdvertisementRecord(new byte[] { 0xFF, 0xFF, (byte)(Central.NotInitialised ? 1 : 0), 0x6D, 0x35, 0xDE, 0x4C }),
        };
        public Task<IService> GetServiceAsync(Guid id) =>
            Task.FromResult<IService>(id == SimService.Uuid && ((BleImplementation)CrossBluetoothLE.Current).SimAdapter.IsConnected(this) ? Central.Uart : null);
        public Task<bool> UpdateRssiAsync() => Task.FromResult(true);
        public void Dispose() { }
    }

    internal sealed class SimService : IService
    {
        internal static readonly Guid Uuid = Guid.Parse("6e400001-b5a3-f393-e0a9-e50e24dcca9e");
        internal static readonly Guid TxUuid = Guid.Parse("6e400002-b5a3-f393-e0a9-e50e24dcca9e");
        internal static readonly Guid RxUuid = Guid.Parse("6e400003-b5a3-f393-e0a9-e50e24dcca9e");
        internal readonly SimCharacteristic Tx, Rx;
        internal SimService(SimulatedCentral central)
        {
            Tx = new SimCharacteristic(central, true);
            Rx = new SimCharacteristic(central, false);
        }
        public Task<ICharacteristic> GetCharacteristicAsync(Guid id) =>
            Task.FromResult<ICharacteristic>(id == TxUuid ? Tx : id == RxUuid ? Rx : null);
    }

    // TX (write) and RX (notify) of the Nordic UART service.
    internal sealed class SimCharacteristic : ICharacteristic
    {
        readonly SimulatedCentral _central;
        readonly bool _tx;
        internal SimCharacteristic(SimulatedCentral central, bool tx) { _central = central; _tx = tx; }
        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;
        public CharacteristicWriteType WriteType { get; set; }
        public bool CanWrite => _tx;
        public bool CanUpdate => !_tx;
        public byte[] Value { get; private set; } = new byte[0];
        /// <summary>
        /// Writing to RX or writing null data gives false here; Plugin.BLE throws for a
        /// characteristic that cannot write and for null data.
        /// </summary>
        public Task<bool> WriteAsync(byte[] data) => Task.FromResult(_tx && data != null && _central.Receive(data));
        /// <summary>
        /// On TX this does nothing here; Plugin.BLE throws for a characteristic that cannot notify.
        /// </summary>
        public Task StartUpdatesAsync() { if (!_tx) _central.SetNotify(true); return Task.CompletedTask; }
        public Task StopUpdatesAsync() { if (!_tx) _central.SetNotify(false); return Task.CompletedTask; }

        internal void Notify(byte[] chunk)
        {
            Value = chunk;
            try { ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this)); }
            catch (Exception e) { Console.Error.WriteLine("Plugin.BLE stand-in: RX handler threw " + e.GetType().Name + ": " + e.Message); }
        }
    }
}
