/*
 * Wraps the Bluetooth LE plugin as one shared instance that scans for devices, connects to one of
 * them over a UART-style service, and exchanges framed data with it. Discovery events fill
 * _M2000List with devices whose advertisement matches an expected ID. A connection goes through
 * ConnectToDevice, which waits for the adapter's DeviceConnected handler to resolve the service
 * and both characteristics before turning on RX notifications. Sending and receiving go through
 * ProtocoleBLE (chunked TX buffer, RX buffer with a wait) and ProtocolZenvinix (payload decoding).
 * Disconnection or link loss calls resetConnexion and then raises BleDisconnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.BLE.Abstractions.Extensions;
using System.Threading;
using m2000bt.Model.ObjetModifie;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage;

namespace m2000bt.Model.Communication
{
    public sealed class BluetoothLib
    {
        public delegate void ValueChange(E_stateBle state);
        /// <summary>
        /// Built when the class is first used, so the adapter event handlers are attached once for
        /// the whole app; _adapter is static but is set only here.
        /// </summary>
        private static readonly BluetoothLib instance = new BluetoothLib(CrossBluetoothLE.Current, CrossBluetoothLE.Current.Adapter);
     
        public EventHandler BleDisconnection;
        public int MAX_OCTET_ENVOIE_BLE = 20;
        public bool bleErreurFlag = false;
        public bool devicediscovered = false;
        public IBluetoothLE _ble;
        public static IAdapter _adapter;
        /// <summary>
        /// Set to true only after RX notifications are started in ConnectToDevice, so it can lag
        /// behind isDeviceConnected(), which turns true as soon as DeviceConnected fires.
        /// </summary>
        public bool _isDeviceConnected = false;
        /// <summary>
        /// Incremented once per SendZenvinixDataOverBle call; the no-reply send does not count.
        /// </summary>
        public int _isDeviceTxCount = 0;
        public ObservableCollection<Data.ListeCentrale.MyCentralItem> _M2000List;

        public enum E_stateBle { OFF, ON, ON_ACTIVATION};

        IDevice _deviceConnected = null;
        public E_stateBle _isBluetoothActif = E_stateBle.OFF;
        public ProtocoleBLE _protocoleBle = null;

        /// <summary>
        /// Called with the mapped state every time BleState is assigned, even when the state did
        /// not change.
        /// </summary>
        public BluetoothLib.ValueChange Int_BleState;
        public string _bleState;

        public string UUID_UART_SERVICE = "6e400001-b5a3-f393-e0a9-e50e24dcca9e";
        public string UUID_RX_CHARACTERISTIC = "6e400003-b5a3-f393-e0a9-e50e24dcca9e";
        public string UUID_TX_CHARACTERISTIC = "6e400002-b5a3-f393-e0a9-e50e24dcca9e";

        private BluetoothLib(IBluetoothLE Ble, IAdapter Adapter)
        {
            _protocoleBle = ProtocoleBLE.Instance;
            _ble = Ble;
            _adapter = Adapter;
            _adapter.ScanMode = ScanMode.LowLatency;
            //Nouvelle connexion
            _adapter.DeviceConnected += Adapter_DeviceConnected;
            //perte de connexion
            _adapter.DeviceDisconnected += Adapter_DeviceDisconnected; ;
            // The discovery handler rebuilds matches from the whole DiscoveredDevices list on
            // every event, not just from the new device.
            _adapter.DeviceDiscovered += Adapter_DeviceDiscovered;

            _adapter.DeviceConnectionLost += Adapter_DeviceConnectionLost;
            _isDeviceConnected = false;

            _M2000List = new ObservableCollection<Data.ListeCentrale.MyCentralItem>();
        }

        public static BluetoothLib Instance
        {
            get
            {
                return instance;
            }
        }

        private ICharacteristic _UartTXcharac { get; set; }
        private ICharacteristic _UartRXcharac { get; set; }

        public IService _UartService { get; set; }//UUID_UART_SERVICE

        public string BleState
        {
            get { return _bleState; }
            set
            {
                // Any string is stored, but only "Off", "On" and "TurningOn" change
                // _isBluetoothActif; other values keep the previous state and still notify
                // Int_BleState.
                _bleState = string.Format("{0}", value);

                if (value == "Off")
                {
                    _isBluetoothActif = E_stateBle.OFF;
                }
                else if (value == "On")
                {
                    _isBluetoothActif = E_stateBle.ON;
                }
                else if (value == "TurningOn")
                {
                    _isBluetoothActif = E_stateBle.ON_ACTIVATION;
                }

                if (Int_BleState != null)
                {
                    Int_BleState(_isBluetoothActif);
                }
            }
        }

        //Verifier que la connexion est actives
        public bool isDeviceConnected()
        {
            // Goes by the device reference set in Adapter_DeviceConnected, which is set before the
            // service and characteristics are found.
            if (_deviceConnected != null)
                return true;
            else
                return false;
        }
        //Reinitialise les variables globale
        public void resetConnexion()
        {
            // Exceptions are swallowed, so if a step throws (for example Dispose), the steps after
            // it do not run and their fields keep their old values.
            try
            {
                _M2000List.Clear();
                if (_deviceConnected != null)
                {
                    _deviceConnected.Dispose();
                    _deviceConnected = null;
                }
                _UartTXcharac = null;
                _UartRXcharac = null;
                _UartService = null;
                _protocoleBle.ResetCommunicationBle();

                _isDeviceConnected = false;
            }
            catch (Exception)
            {
                
            }
        }

        // Update M2000List list with new discovered device
        public  void Adapter_DeviceDiscovered(object sender, DeviceEventArgs e)
        {
            // Each matching device is checked in turn: the second advertisement record must have
            // the expected length, and its bytes 3 to 6 must give the expected ID.
            for (int i = 0; i < _adapter.DiscoveredDevices.Count; i ++ )
            {
                if (_adapter.DiscoveredDevices.ElementAt(i).AdvertisementRecords.Count > 1)
                {
                    byte[] manufacturerSpecificData = _adapter.DiscoveredDevices.ElementAt(i).AdvertisementRecords.ElementAt(1).Data;// Manufacturer Specific Data

                    if (manufacturerSpecificData.Length == Base.ConstConfigCentrale.NB_DATA_IN_SPECIFIQUE_PAQUET_ADV) // Manufacturer Specific Data
                    {
                        // Byte 2 is a flag: any nonzero value gives true.
                        bool l_isFirstConnexion = Convert.ToBoolean(manufacturerSpecificData.ElementAt(2));
                        // Big-endian join of bytes 3 to 6: bytes 0x12, 0x34, 0x56, 0x78 give
                        // 0x12345678.
                        uint adeId = (uint)(manufacturerSpecificData.ElementAt(3) << 24 & 0xFF000000 | manufacturerSpecificData.ElementAt(4) << 16 & 0xFF0000 | manufacturerSpecificData.ElementAt(5) << 8 & 0xFF00 | manufacturerSpecificData.ElementAt(6) & 0xFF);
                        if (adeId == Base.ConstConfigCentrale.UNIQUE_ID_M2000_BT)// Manufacturer Specific Data
                        {
                            Data.ListeCentrale.MyCentralItem l_myCentralItem = new Data.ListeCentrale.MyCentralItem();
                            l_myCentralItem._device = _adapter.DiscoveredDevices.ElementAt(i);
                            l_myCentralItem._devRssi = _adapter.DiscoveredDevices.ElementAt(i).Rssi;
                            l_myCentralItem._nom = _adapter.DiscoveredDevices.ElementAt(i).Name;
                            string l_rssiStr = "";
                            // RSSI bands, upper bounds exclusive: -60 gives four stars, -80 three,
                            // -88 two, and -90 or lower one.
                            if (_adapter.DiscoveredDevices.ElementAt(i).Rssi > -71)
                                l_rssiStr = "****";
                            else if (_adapter.DiscoveredDevices.ElementAt(i).Rssi > -87)
                                l_rssiStr = "***";
                            else if (_adapter.DiscoveredDevices.ElementAt(i).Rssi > -90)
                                l_rssiStr = "**";
                            else
                                l_rssiStr = "*";
                            l_myCentralItem._valsignalpuissancestr = l_rssiStr;

                            // Only Android gets a MAC-style string from the device Id; every other
                            // platform stores a blank placeholder.
                            if (Device.RuntimePlatform == "Android")
                            {
                                l_myCentralItem._addrMac = IdToMacAddress(_adapter.DiscoveredDevices.ElementAt(i).Id);
                            }
                            else
                            {
                                l_myCentralItem._addrMac = "              ";
                            }
                            l_myCentralItem._isFirstConnexion = l_isFirstConnexion;
                            bool l_devicePresent = false;
                            foreach (Data.ListeCentrale.MyCentralItem itemResult in _M2000List)
                            {
                                // Interface references are compared, so a device already listed is
                                // skipped and its stored RSSI and name are not refreshed.
                                if (l_myCentralItem._device == itemResult._device)
                                {
                                    l_devicePresent = true;
                                    break;
                                }
                            }
                            if (l_devicePresent == false)
                                _M2000List.Add(l_myCentralItem);
                            devicediscovered = true;
                        }
                    }
                }
            }
        }

        public void Adapter_DeviceConnectionLost(object sender, DeviceEventArgs e)
        {
            // Link loss is treated the same as a normal disconnection, with null sender and args.
            Adapter_DeviceDisconnected(null,null);
        }

        public void Adapter_DeviceDisconnected(object sender, DeviceEventArgs e)
        {
            resetConnexion();
            BleDisconnection(null, new EventArgs());
        }

        /// <summary>
        /// async void handler: ConnectToDevice polls _UartRXcharac to learn when this chain has
        /// finished. A missing service or characteristic stops the chain and leaves the later
        /// fields null.
        /// </summary>
        public async void Adapter_DeviceConnected(object sender, DeviceEventArgs e)
        {
            _deviceConnected = e.Device;
            _UartService = await GetUartService(e.Device);
            if (_UartService == null) return;
            _UartTXcharac = await GetTXcharacteristic();
            if (_UartTXcharac == null) return;
            _UartRXcharac = await GetRXcharacteristic();
            if (_UartRXcharac == null) return;
            // Writes ask for an acknowledgement, so WriteAsync in WriteToTXCharacteristic reports
            // whether the peripheral accepted each chunk.
            _UartTXcharac.WriteType = CharacteristicWriteType.WithResponse;
        }

        public int readRXbufferdatacount()
        {
            // Returns -1 when no RX characteristic is resolved, otherwise the length of its last
            // received value.
            if (_UartRXcharac != null)
                return _UartRXcharac.Value.Length;
            else
                return -1;
        }

        #region Access to bluetooth global var
        public bool getKeepALiveStatus()
        {
            // Read-and-clear: returns true at most once for each SendZenvinixDataOverBle call,
            // which is what sets the flag.
            if (_protocoleBle._isDataSent)
            {
                _protocoleBle._isDataSent = false;
                return true;
            }
            return false;
        }

        public bool GetBleAutho()
        {
            return _ble.IsAvailable;
        }

        public void GetBleState()
        {
            if (_ble.State == BluetoothState.On)
                BleState = "On";
            else
                BleState = "Off";
            // Every call attaches one more StateChanged handler, and this mapping only produces
            // "On" or "Off", never "TurningOn".
            _ble.StateChanged += (s, e) =>
            {
                if (_ble.State == BluetoothState.On)
                    BleState = "On";
                else
                    BleState = "Off";
            };
        }
        #endregion

        #region Scan service
        public async Task StartScanDevice()
        {
            _adapter.ScanMode = ScanMode.LowLatency;
            // Timeout in milliseconds; results reach _M2000List through Adapter_DeviceDiscovered.
            _adapter.ScanTimeout = 10000;
            await _adapter.StartScanningForDevicesAsync();
        }

        public async Task StopScanDevice()
        {
            await _adapter.StopScanningForDevicesAsync();
        }
        #endregion


        // Connect to a device.
        public async Task ConnectToDevice(IDevice device)
        {
            int contaLoop = 0;
            // Both connect options are turned off, and the token never cancels, so only the
            // adapter's own handling ends a stuck connect.
            ConnectParameters parameters = new ConnectParameters(false, false);
            var cancellationToken = new CancellationToken(false);

            try
            {
                contaLoop = 0;
                await _adapter.ConnectToDeviceAsync(device, parameters, cancellationToken);
                // Polls once a second for up to BLE_MAX_TIMEOUT tries, waiting for
                // Adapter_DeviceConnected to resolve the RX characteristic. If that never happens,
                // the method returns with _isDeviceConnected still false.
                while (_UartRXcharac == null && contaLoop < Constantes.ProtocolZenvinix_Cst.BLE_MAX_TIMEOUT)
                {
                    contaLoop++;
                    await Task.Delay(1000);
                }
                if (_UartRXcharac == null)
                    return;
                await StartUpdateRXCharacteristic();

                _isDeviceConnected = true;
            }
            catch (DeviceConnectionException)
            {
                _isDeviceConnected = false;
                // The recovery runs on the UI thread because it replaces
                // Application.Current.MainPage with a new home page inside the master-detail
                // shell.
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisconnectToDevice();
                    Application.Current.MainPage = new MasterDetailPageVw()
                    {
                        Detail = new ObjetModifie.MyAppNavigationPage(new HomePageVw()) { BarBackgroundColor = Color.FromHex("#204474")}
                    };
                });
            }
            catch (Exception)
            {
            }
        }

        public List<IDevice> ListaDevices()
        {
            // Lists devices the system already knows about, which are separate from the scan
            // results kept in _M2000List.
            return _adapter.GetSystemConnectedOrPairedDevices();
        }
        
        public int ListaNoDevices()
        {
           return _adapter.ConnectedDevices.Count;
        }
        
        public async void DisconnectToDevice()
        {
            if (_deviceConnected != null)
            {
                try
                {
                    // Only on iOS are notifications stopped and the RX handler detached before
                    // disconnecting. Clearing the state is left to the DeviceDisconnected handler.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        await StopUpdateRXCharacteristic();
                    }
                    await _adapter.DisconnectDeviceAsync(_deviceConnected);
                }
                catch (Exception)
                {
                }
            }
        }

        #region Service and Characteristic Definition
        public async Task<IService> GetUartService(IDevice device)
        {
            return await device.GetServiceAsync(Guid.Parse(UUID_UART_SERVICE));
        }

        public async Task<ICharacteristic> GetTXcharacteristic()
        {
            // Both characteristic getters use _UartService and throw if the service has not been
            // resolved yet.
            return await _UartService.GetCharacteristicAsync(Guid.Parse(UUID_TX_CHARACTERISTIC));
        }

        public async Task<ICharacteristic> GetRXcharacteristic()
        {
            return await _UartService.GetCharacteristicAsync(Guid.Parse(UUID_RX_CHARACTERISTIC));
        }
        #endregion
        #region bleDecouper
        public async Task<bool> WriteToTXCharacteristic(byte[] dataTX)
        {
            // When CanWrite is false, no write is tried and false is returned. A null TX
            // characteristic throws, and sendDataBle turns that into false.
            return (_UartTXcharac.CanWrite && await _UartTXcharac.WriteAsync(dataTX));
        }
        #endregion
        #region Envoie
        public async Task<bool> sendDataBle(List<List<byte>> trame)
        {
            try
            {
                // Chunks are written in order and the loop stops at the first failed write, so a
                // partial frame may already have gone out.
                foreach (List<byte> item in trame)
                {
                    if (await WriteToTXCharacteristic(item.ToArray()) == false)
                        return false;
                }
                return true;
            } catch
            {
                return false;
            }
        }

        public async Task<List<byte>> CleanZenvinixDataOverBle()
        {
            List<byte> Data_tmp = new List<byte>();
            // Runs synchronously even though it is async: it clears decoder and frame-complete
            // state and returns an empty list.
            ProtocolZenvinix.reset();
            _protocoleBle.ResetTrameCompleteFlag();
            return Data_tmp;
        }

        public async Task<List<byte>> ReadZenvinixDataOverBle()
        {
            List<byte> DataTmp = new List<byte>();
            // Waits for the next full frame, then discards it by resetting the decoder and frame
            // flag. The caller always gets an empty list.
            Task TaskIsDataReceived = _protocoleBle.BufferRX.WaitReception();
            await TaskIsDataReceived;
            if (TaskIsDataReceived.IsCompleted)
            {
                ProtocolZenvinix.reset();
                _protocoleBle.ResetTrameCompleteFlag();
                return DataTmp;
            }
            return DataTmp;
        }

        public async Task<List<byte>> SendZenvinixDataOverBle(List<byte> data)
        {
            List<byte> DataTmp = new List<byte>();
           // Fills BufferTX._trameBuffer with the frame already split into chunks, which
           // sendDataBle then writes one by one.
           _protocoleBle.EncapsulationBle(data);
            // Sets the flag before sending so getKeepALiveStatus sees activity even if the send
            // fails.
            _protocoleBle._isDataSent = true;
            _isDeviceTxCount++;
            var TaskIsDataSend = sendDataBle(_protocoleBle.BufferTX._trameBuffer);
            await TaskIsDataSend;
            if (TaskIsDataSend.Result)
            {
                Task TaskIsDataReceived = _protocoleBle.BufferRX.WaitReception();
                await TaskIsDataReceived;
                // Once the await returns normally the task is complete, so this branch runs
                // whenever WaitReception finishes without throwing.
                if (TaskIsDataReceived.IsCompleted)
                {
                    // A reply whose first byte is CMD_NACK gives a one-byte list holding CMD_NACK;
                    // any other reply is decoded.
                    if (_protocoleBle.BufferRX._dataBuffer.First() == Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                    {
                        DataTmp.Add(Constantes.ProtocolZenvinix_Cst.CMD_NACK);
                    }
                    else
                    {
                        ProtocolZenvinix.DecapsulationZenvinix(_protocoleBle.BufferRX._dataBuffer);
                        // Copied into a new list before reset() runs, so the returned data is
                        // separate from ProtocolZenvinix._data.
                        DataTmp = new List<byte>(ProtocolZenvinix._data);
                    }

                    ProtocolZenvinix.reset();
                    _protocoleBle.ResetTrameCompleteFlag();
                    return DataTmp;
                }
                return DataTmp;
            }
            else
            {
                // A failed send shows an error dialog and returns an empty list. The caller cannot
                // tell this result from an empty reply.
                await App.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "BLUETOOTH CODE TM 01", "OK");
                _protocoleBle.ResetTrameCompleteFlag();
                return DataTmp;
            }
        }

        public async Task<List<byte>> SendZenvinixDataOverBleNoRX(List<byte> data)
        {
            // A one-way send: it does not set _isDataSent or the TX count, does not wait for a
            // reply, and returns an empty list either way.
            List<byte> DataTmp = new List<byte>();
            _protocoleBle.EncapsulationBle(data);
            var TaskIsDataSend = sendDataBle(_protocoleBle.BufferTX._trameBuffer);
            await TaskIsDataSend;
            if (TaskIsDataSend.Result)
            {
                return DataTmp;
            }
            else
            {
                _protocoleBle.ResetTrameCompleteFlag();
                return DataTmp;
            }
        }
        #endregion

        #region Reception
        public async Task StartUpdateRXCharacteristic()
        {
            {
                try
                {
                    // Removing the handler first keeps exactly one subscription when this runs
                    // again on the same characteristic.
                    _UartRXcharac.ValueUpdated -= CharacteristicOnValueUpdated;//de-activation de la fonction d'IT 
                    _UartRXcharac.ValueUpdated += CharacteristicOnValueUpdated;//Activation de la fonction d'IT
                    if (_UartRXcharac.CanUpdate)
                    {
                        // Any failure here is swallowed, yet ConnectToDevice still marks the link
                        // as connected afterwards.
                        await _UartRXcharac.StartUpdatesAsync();
                    }
                }
                catch (Exception)
                {
                }
            } 
        }

        public void CharacteristicOnValueUpdated(object sender, CharacteristicUpdatedEventArgs characteristicUpdatedEventArgs)
        {
            // Each notification's bytes are passed to ProtocoleBLE, which collects them until a
            // frame is complete and WaitReception returns.
            _protocoleBle.ReceptionBle(characteristicUpdatedEventArgs.Characteristic.Value.ToList());
        }

        public async Task StopUpdateRXCharacteristic()
        {
            if (_UartRXcharac != null)
            {
                _UartRXcharac.ValueUpdated -= CharacteristicOnValueUpdated;//de-activation de la fonction d'IT 
                await _UartRXcharac.StopUpdatesAsync();
            }
        }
        public bool StatusRXCharacteristic()
        {
            // Throws when no RX characteristic is resolved.
            return _UartRXcharac.CanUpdate;
        }
        #endregion

        #region Reserve
        public async void StartUpdateRXCharacteristic2()
        {
            if(_UartRXcharac != null)
                await _UartRXcharac.StartUpdatesAsync();
        }

        public IDevice getDeviceConnected()
        {
            return _deviceConnected;
        }
        #endregion

        #region Tools
        public string IdToMacAddress(Guid id)
        {
            // Guid.ToString() gives the 36-character hyphenated form, and offset 24 is its last
            // group of 12 hex digits. For example, "…-a1b2c3d4e5f6" gives "A1B2C3D4E5F6", with no
            // separators added.
            string id_str = id.ToString().Substring(24, 12);
            char[] charArray = new char[12];
            byte index = 0;
            foreach( char c in id_str )
            {
                charArray[index] = c;
                index++;
            }
            return new string(charArray).ToUpper();
        }
        #endregion
    }
}
