using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Storage;

namespace EvdaFen.Konnect.Core.Ble
{
    /// <summary>
    /// What every platform adapter shares: one scan at a time with its options, duration and
    /// callback; the filtering of found devices; the devices found so far, kept by address for
    /// Connect and GetDeviceByAddress; and the adapter state. Subclasses start and stop the radio
    /// (DoStartScan, DoStopScan), pass each advert to CanAddDevice and report the accepted ones
    /// through OnDeviceFound.
    /// </summary>
    public abstract class BleAdapterBase
    {
        private static readonly string TAG = typeof(BleAdapterBase).Name;
        private const string NameCacheFileName = "ble_device_names.json";

        protected ILog logger;
        protected BleState bleState = BleState.Unknown;
        protected IBleStateChangedCallback bleStateChangedCallback;
        protected ScanOptions scanOptions = new ScanOptions();
        protected IScanningCallback scanningCallback;

        private readonly IStorage storage;
        private readonly ConcurrentDictionary<string, IBleDevice> devices = new ConcurrentDictionary<string, IBleDevice>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Advertising data last reported per address in the current scan.
        /// </summary>
        private readonly ConcurrentDictionary<string, DeviceInfo> reported = new ConcurrentDictionary<string, DeviceInfo>(StringComparer.InvariantCultureIgnoreCase);
        private Dictionary<string, string> nameCache;
        private System.Timers.Timer scanTimer;
        private System.Threading.Tasks.TaskCompletionSource<bool> scanCompletion;
        private readonly object scanLock = new object();

        public bool IsScanning { get; protected set; }

        /// <summary>
        /// storage may be null; names are then cached only while the adapter lives.
        /// </summary>
        protected BleAdapterBase(ILog logger, IStorage storage)
        {
            this.logger = logger;
            this.storage = storage;
        }

        public abstract void DoStartScan();

        public abstract void DoStopScan();

        /// <summary>
        /// False where the platform hides the real BLE addresses (iOS, the HTTP bridge): the lock
        /// address prefixes cannot be checked there, and a lock rebooted into its bootloader can only
        /// be recognised by the name it advertised before, which is cached by address.
        /// </summary>
        protected abstract bool HasAccessToBLEAddresses();

        public virtual void SetStateChangeCallback(IBleStateChangedCallback callback)
        {
            this.bleStateChangedCallback = callback;
        }

        public BleState GetState()
        {
            return bleState;
        }

        /// <summary>
        /// Waits up to timeout seconds for the adapter to be on.
        /// </summary>
        public System.Threading.Tasks.Task<bool> WaitForBle(int timeout = 5)
        {
            return System.Threading.Tasks.Task.Run(() => SpinWait.SpinUntil(() => bleState == BleState.On, TimeSpan.FromSeconds(Math.Max(0, timeout))));
        }

        /// <summary>
        /// A running scan is stopped first with reason NewScan, so its callback learns that it was
        /// replaced. Throws BluetoothNotAvailableException when Bluetooth is not on.
        /// </summary>
        public void StartScan(ScanOptions options, IScanningCallback callback)
        {
            StopScan(StopScanReason.NewScan);

            if (bleState != BleState.On)
            {
                logger?.Error(TAG, $"Cannot scan, Bluetooth is {bleState}");
                throw new BluetoothNotAvailableException();
            }

            lock (scanLock)
            {
                scanOptions = options ?? new ScanOptions();
                scanningCallback = callback;
                reported.Clear();
                scanCompletion = new System.Threading.Tasks.TaskCompletionSource<bool>();
                IsScanning = true;
                StartScanTimer();
            }

            logger?.Debug(TAG, $"Start scan, type {scanOptions.ScanType}, duration {scanOptions.ScanDuration?.ToString() ?? "unlimited"}");
            callback?.OnStart();
            try
            {
                DoStartScan();
            }
            catch
            {
                StopScan(StopScanReason.DeviceError);
                throw;
            }
        }

        /// <summary>
        /// Completes when the scan has stopped, for whatever reason.
        /// </summary>
        public System.Threading.Tasks.Task StartScanAsync(ScanOptions options, IScanningCallback callback)
        {
            StartScan(options, callback);
            return scanCompletion.Task;
        }

        public void StopScan(StopScanReason stopScanReason)
        {
            IScanningCallback callback;
            System.Threading.Tasks.TaskCompletionSource<bool> completion;
            lock (scanLock)
            {
                if (!IsScanning)
                {
                    return;
                }

                IsScanning = false;
                scanTimer?.Stop();
                scanTimer = null;
                callback = scanningCallback;
                completion = scanCompletion;
                scanningCallback = null;
            }

            logger?.Debug(TAG, $"Stop scan, {stopScanReason}");
            DoStopScan();
            callback?.OnStop(stopScanReason);
            completion?.TrySetResult(true);
        }

        /// <summary>
        /// Connects to a device found earlier. An unknown address is reported to the callback as a
        /// failed connection.
        /// </summary>
        public void Connect(IBleDeviceStateChangedCallback bleDeviceStateChangedCallback, string address, int timeout, int mtuSize = 0)
        {
            var device = GetDeviceByAddress(address);
            if (device == null)
            {
                logger?.Error(TAG, $"Connect: no device found with address {address}");
                bleDeviceStateChangedCallback?.OnDeviceStateChanged(address, BleDeviceState.Disconnected, BleDeviceState.Disconnected, "DeviceNotFound");
                return;
            }

            device.Connect(bleDeviceStateChangedCallback, timeout, mtuSize);
        }

        public IBleDevice GetDeviceByAddress(string address)
        {
            if (address == null)
            {
                return null;
            }

            return devices.TryGetValue(address, out var device) ? device : null;
        }

        /// <summary>
        /// Applies the scan options to one advert and, when it passes, records it as reported in
        /// this scan. Unique reports an address once per scan, AdvertisingDataChanged again only when
        /// its name or manufacturer data changed, All every time.
        /// </summary>
        protected bool CanAddDevice(DeviceInfo deviceInfo)
        {
            if (!IsScanning || deviceInfo == null || string.IsNullOrWhiteSpace(deviceInfo.Address))
            {
                return false;
            }

            var options = scanOptions;
            if (deviceInfo.IsBeacon() && !options.IncludeBeacons)
            {
                return false;
            }

            if (options.MustIncludeName && string.IsNullOrWhiteSpace(deviceInfo.Name))
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(options.DeviceName) && deviceInfo.Name != options.DeviceName)
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(options.Address) && !string.Equals(options.Address, deviceInfo.Address, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            if (options.AddressPrefixes != null && options.AddressPrefixes.Any() && HasAccessToBLEAddresses() &&
                !options.AddressPrefixes.Any(prefix => deviceInfo.Address.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase)))
            {
                return false;
            }

            var isNew = !reported.TryGetValue(deviceInfo.Address, out var previous);
            switch (options.ScanType)
            {
                case ScanType.Unique:
                    if (!isNew) return false;
                    break;
                case ScanType.AdvertisingDataChanged:
                    if (!isNew && previous.Name == deviceInfo.Name &&
                        (previous.ManufacturerData ?? new byte[0]).SequenceEqual(deviceInfo.ManufacturerData ?? new byte[0]))
                    {
                        return false;
                    }
                    break;
            }

            reported[deviceInfo.Address] = deviceInfo;
            if (isNew && options.AdaptiveScanDuration)
            {
                // Adaptive: each newly seen device gives the scan its full duration again.
                RestartScanTimer();
            }
            return true;
        }

        /// <summary>
        /// Keeps the device for Connect and hands the advert to the scan's callback. A device
        /// already known under the address is kept, so a connection in progress is not lost.
        /// </summary>
        protected void OnDeviceFound(DeviceInfo deviceInfo, IBleDevice bleDevice)
        {
            if (bleDevice != null)
            {
                devices.GetOrAdd(deviceInfo.Address, bleDevice);
            }

            if (!HasAccessToBLEAddresses())
            {
                CacheName(deviceInfo);
            }

            scanningCallback?.OnDeviceFound(deviceInfo);
        }

        private void CacheName(DeviceInfo deviceInfo)
        {
            lock (scanLock)
            {
                if (nameCache == null)
                {
                    nameCache = storage?.LoadObject<Dictionary<string, string>>(NameCacheFileName) ?? new Dictionary<string, string>();
                }

                if (deviceInfo.Name == Consts.BOOTLOADER_LOCK_NAME)
                {
                    if (nameCache.TryGetValue(deviceInfo.Address, out var name))
                    {
                        deviceInfo.NameCached = name;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(deviceInfo.Name) &&
                         (!nameCache.TryGetValue(deviceInfo.Address, out var cached) || cached != deviceInfo.Name))
                {
                    nameCache[deviceInfo.Address] = deviceInfo.Name;
                    storage?.SaveObject(NameCacheFileName, nameCache);
                }
            }
        }

        private void StartScanTimer()
        {
            if (!scanOptions.ScanDuration.HasValue || scanOptions.ScanDuration.Value <= 0)
            {
                return;
            }

            var timer = new System.Timers.Timer(scanOptions.ScanDuration.Value * 1000)
            {
                AutoReset = false
            };
            // Only the timer of the running scan may end it.
            timer.Elapsed += (sender, e) =>
            {
                if (timer == scanTimer)
                {
                    StopScan(StopScanReason.TimeOut);
                }
            };
            scanTimer = timer;
            scanTimer.Start();
        }

        private void RestartScanTimer()
        {
            lock (scanLock)
            {
                if (scanTimer != null && IsScanning)
                {
                    scanTimer.Stop();
                    scanTimer.Start();
                }
            }
        }
    }
}
