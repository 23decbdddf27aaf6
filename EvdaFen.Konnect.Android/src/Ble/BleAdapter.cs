/*
 * Android implementation of the BLE adapter. It picks the legacy LeScan API or BluetoothLeScanner
 * by SDK level and starts and stops scans through the matching callback. Each scan result reaches
 * ScanDone, which tries iBeacon parsing, then Eddystone, then a plain record, and hands accepted
 * devices to the base OnDeviceFound. Bluetooth state is read once in the constructor, and a
 * broadcast receiver is registered for adapter and connection intents. On newer SDKs DoStartScan
 * records recent scan starts and may block to stay within five starts per 30 seconds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using EvdaFen.Konnect.Android.Beacon;
using EvdaFen.Konnect.Core;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;

using Android.App;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;

using Debug = System.Diagnostics.Debug;

using IBleAdapter = EvdaFen.Konnect.Core.Ble.IBleAdapter;
using LogLevel = EvdaFen.Konnect.Core.Logging.LogLevel;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Storage;
using System.Linq;

namespace EvdaFen.Konnect.Android.Ble
{
    public class BleAdapter : BleAdapterBase, IBleAdapter
    {
        private readonly Context context;
        private readonly bool useLegacyScanning;
        private readonly BluetoothManager bluetoothManager;
        private readonly BluetoothAdapter adapter;
        private readonly LeScanCallBack scanCallback;
        private readonly LeLegacyScanCallBack legacyScanCallback;
        private readonly BleStateReceiver bleStateReceiver;
        private static readonly string TAG = typeof(BleAdapter).Name;
        private static readonly string EDDYSTONE_BEACON = "0000FEAA-0000-1000-8000-00805F9B34FB";
        /// <summary>
        /// Expiry times (start plus 30 seconds) of recent non-legacy scan starts; DoStartScan
        /// prunes passed entries and throttles on the count.
        /// </summary>
        private readonly List<DateTime> scanningSessionTimeouts = new List<DateTime>();

        public BleAdapter(Context context, ILog logger) : base(logger, null)
        {
            this.context = context;
            // BluetoothLeScanner needs SDK 21; below that the legacy callback is used, so exactly
            // one of the two callback fields is set.
            useLegacyScanning = ((int)Build.VERSION.SdkInt) < 21;
            if (useLegacyScanning)
            {
                legacyScanCallback = new LeLegacyScanCallBack(this);
            }
            else
            {
                scanCallback = new LeScanCallBack(this);
            }
            bluetoothManager = (BluetoothManager)context.GetSystemService(Context.BluetoothService);
            adapter = bluetoothManager.Adapter;
            bleStateReceiver = new BleStateReceiver(logger, this);
            // One receiver is registered for four intents: adapter state changes and ACL connect,
            // disconnect and disconnect-request events.
            context.RegisterReceiver(bleStateReceiver, new IntentFilter(BluetoothAdapter.ActionStateChanged));
            context.RegisterReceiver(bleStateReceiver, new IntentFilter(BluetoothDevice.ActionAclConnected));
            context.RegisterReceiver(bleStateReceiver, new IntentFilter(BluetoothDevice.ActionAclDisconnected));
            context.RegisterReceiver(bleStateReceiver, new IntentFilter(BluetoothDevice.ActionAclDisconnectRequested));
            // Seeds bleState from the adapter's current state so it holds a value before any
            // broadcast arrives.
            StateChanged(adapter.State);
        }

        public override void SetStateChangeCallback(IBleStateChangedCallback callback)
        {
            base.SetStateChangeCallback(callback);
            // One-shot 50 ms timer re-sends the current state to the newly set callback, so a
            // caller registering after construction still receives it; it fires on a timer thread.
            var t = new System.Timers.Timer(50) { AutoReset = false };
            t.Elapsed += (sender, e) =>
            {
                bleStateChangedCallback?.OnChanged(bleState);
            };
            t.Start();
        }

        internal void StateChanged(BleState state)
        {
            logger.Debug(TAG, $"BLE State Changed from {bleState} to {state}");
            bleState = state;
            bleStateChangedCallback?.OnChanged(state);
        }

        internal void StateChanged(State state)
        {
            StateChanged(GetState(state));
        }

        internal void ScanDone(BluetoothDevice device, int rssi, int txPower, byte[] scanRecord, IDictionary<string, byte[]> serviceData = null)
        {
            // When the scan options demand a name, unnamed devices are dropped before any parsing.
            if (device.Name == null && scanOptions.MustIncludeName)
            {
                return;
            }
            
            string deviceName = device.Name;
            string address = device.Address;
            var adRecords = Android.Ble.ScanRecordParser.parseScanRecord(scanRecord, logger);
            // The first AD record of type 255, or -1 (0xFF read as a signed byte), supplies the
            // manufacturer data; without one an empty array is passed on, never null.
            AdRecord manufacturerDataRecord = adRecords.FirstOrDefault(x => x.type == -1 || x.type == 255);
            byte[] manufacturerData = manufacturerDataRecord != null ? manufacturerDataRecord.data : new byte[0];

            // The first non-null parser result wins, so a record matching the iBeacon layout is
            // never reported as Eddystone.
            DeviceInfo deviceInfo = ParseIBeacon(device, rssi, scanRecord, manufacturerData);
            if (deviceInfo is null)
            {
                deviceInfo = ParseEddyStoneBeacon(EDDYSTONE_BEACON, device.Address, device.Name, manufacturerData, rssi, serviceData);
            }
            if (deviceInfo is null)
            {
                deviceInfo = new DeviceInfo(device.Address, device.Name, manufacturerData, rssi);
            }

            // Only devices the base filter accepts are wrapped in a BleDevice and reported.
            if (CanAddDevice(deviceInfo)) 
            {
                IBleDevice dev = new BleDevice(logger, context, device, deviceInfo);
                OnDeviceFound(dev.DeviceInfo, dev);
            }
        }

        private DeviceInfo ParseIBeacon(BluetoothDevice device, int rssi, byte[] scanRecord, byte[] manufacturerData)
        {
            IBeaconInfo deviceInfo = null;
            // Bytes 5 and 6 must hold Apple's company identifier 0x004C in little-endian order;
            // the length check guards that read, and with IncludeBeacons off the method returns
            // null.
            if (scanOptions.IncludeBeacons && scanRecord != null && scanRecord.Length > 6 && (scanRecord[5] & 0xff) == 0x4c && (scanRecord[6] & 0xff) == 0x00)
            {
                int startByte = 2;
                bool patternFound = false;
                // Searches offsets 2 to 5 for the 0x02 0x15 type and length; startByte+23 < Length
                // keeps the last minor byte in range. With the pattern at bytes 7 and 8, startByte
                // is 5, the UUID is bytes 9–24, major 25–26 and minor 27–28.
                while (startByte <= 5 && startByte + 23 < scanRecord.Length)
                {
                    if ((scanRecord[startByte + 2] & 0xff) == 0x02 && (scanRecord[startByte + 3] & 0xff) == 0x15)
                    {
                        // This is an Apple iBeacon
                        patternFound = true;
                        break;
                    }

                    startByte++;
                }

                if (patternFound)
                {
                    // Convert to hex String
                    string iBeaconUuidHex = LockUtils.AsHexString(scanRecord.Skip(4 + startByte).Take(16).ToArray());

                    // UUID
                    string iBeaconUuid = $"{iBeaconUuidHex.Substring(0, 8)}-{iBeaconUuidHex.Substring(8, 4)}-{iBeaconUuidHex.Substring(12, 4)}-{iBeaconUuidHex.Substring(16, 4)}-{iBeaconUuidHex.Substring(20, 12)}";

                    // Major
                    int major = (scanRecord[startByte + 20] & 0xff) * 0x100 + (scanRecord[startByte + 21] & 0xff);

                    // Minor
                    int minor = (scanRecord[startByte + 22] & 0xff) * 0x100 + (scanRecord[startByte + 23] & 0xff);

                    // Major and minor are big-endian 16-bit values; the short cast turns
                    // 0x8000–0xFFFF into negatives, so 0xFFFF becomes -1.
                    deviceInfo = new IBeaconInfo(device.Address, device.Name, manufacturerData, rssi, iBeaconUuid, (short)major, (short)minor);
                }
            }

            return deviceInfo;
        }

        private class LeScanCallBack : ScanCallback
        {
            private BleAdapter bleAdapter;

            public LeScanCallBack(BleAdapter bleAdapter)
            {
                this.bleAdapter = bleAdapter;
            }

            public override void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result)
            {
                // Service data is re-keyed by the UUID's string form for the Eddystone parser; tx
                // power is passed as 0 on both scan paths.
                var serviceData = result.ScanRecord.ServiceData.ToDictionary(a => a.Key.Uuid.ToString(), b => b.Value);
                bleAdapter.ScanDone(result.Device, result.Rssi, 0, result.ScanRecord.GetBytes(), serviceData);
            }
        }

        private class LeLegacyScanCallBack : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
        {
            private BleAdapter bleAdapter;

            public LeLegacyScanCallBack(BleAdapter bleAdapter)
            {
                this.bleAdapter = bleAdapter;
            }

            public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
            {
                bleAdapter.ScanDone(device, rssi, 0, scanRecord);
            }
        }

        /// <summary>
        /// On the non-legacy path this also throws when the adapter exposes no LE scanner and may
        /// sleep before starting; the legacy path starts at once.
        /// </summary>
        public override void DoStartScan()
        {
            //Ensure location services are enabled before you can scan
            LocationManager locationManager = context.GetSystemService(Context.LocationService) as LocationManager;
            // The GPS and network providers are checked; the scan is refused only when both are
            // off.
            if (locationManager != null && !locationManager.IsProviderEnabled(LocationManager.GpsProvider) && !locationManager.IsProviderEnabled(LocationManager.NetworkProvider))
            {
                logger.Error(TAG, $"Location Services not available");
                throw new LocationServicesRequiredForBleScanException();
            }

            if (useLegacyScanning)
            {
                adapter.StartLeScan(legacyScanCallback);
            }
            else
            {
                if (adapter.BluetoothLeScanner == null)
                {
                    logger.Error(TAG, "Bluetooth not available");
                    throw new BluetoothNotAvailableException();
                }

                // Expired entries go first, so the count covers only starts from the last 30
                // seconds.
                scanningSessionTimeouts.RemoveAll(x => x < DateTime.Now);
                if ((int)Build.VERSION.SdkInt >= 24 && scanningSessionTimeouts.Count >= 5)
                {
                    //Due to 5 scans down sampling in a 30 second window on Nougat internal scanning becomes very sporadic in how it scans
                    //and finishes a scan round, due to this we do our best to honour that 30 window to resume consistent internal scanning
                    //behavior.
                    TimeSpan waitTime = scanningSessionTimeouts.Min() - DateTime.Now;
                    // Waits for the oldest start to expire: starts at 0, 5, 10, 15 and 20 s expire
                    // at 30–50 s, so a call at 25 s sleeps 5 s on the calling thread.
                    logger.Warn(TAG, $"5 Scans within 30 seconds, waiting {waitTime.TotalSeconds} seconds....");
                    Thread.Sleep(waitTime);
                }

                // An empty filter matches every advertisement; low-latency mode scans with the
                // shortest intervals.
                var filter = new ScanFilter.Builder().Build();
                var settings = new ScanSettings.Builder().SetScanMode(global::Android.Bluetooth.LE.ScanMode.LowLatency).Build();
                adapter.BluetoothLeScanner.StartScan(new List<ScanFilter> { filter }, settings, scanCallback);
                scanningSessionTimeouts.Add(DateTime.Now.AddSeconds(30));
            }
        }

        public override void DoStopScan()
        {
            if (useLegacyScanning)
            {
                adapter.StopLeScan(legacyScanCallback);
            }
            else
            {
                // Does nothing if BluetoothLeScanner is null, for example when the adapter has been
                // turned off.
                adapter.BluetoothLeScanner?.StopScan(scanCallback);
            }
        }

        /// <summary>
        /// Only On and Off map directly; TurningOn, TurningOff and any other state become Unknown.
        /// </summary>
        private BleState GetState(State state)
        {
            switch (state)
            {
                case State.On:
                    return BleState.On;
                case State.Off:
                    return BleState.Off;
                default:
                    return BleState.Unknown;
            }
        }

        protected override bool HasAccessToBLEAddresses()
        {
            return true;
        }

        /// <summary>
        /// Builds a separate adapter on the same context and logger; its constructor registers
        /// another state receiver.
        /// </summary>
        public IBleAdapter Create()
        {
            return new BleAdapter(context, logger);
        }
    }
}
