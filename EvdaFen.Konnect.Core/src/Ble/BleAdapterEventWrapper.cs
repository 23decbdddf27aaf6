using System;
using System.Collections.Generic;
using EvdaFen.Konnect.Core.Ble.Events;

namespace EvdaFen.Konnect.Core.Ble
{
    /// <summary>
    /// Wraps an adapter and turns its scanning callbacks into events, for code (beacons,
    /// peripherals) that listens rather than implementing IScanningCallback.
    /// </summary>
    public class BleAdapterEventWrapper : IScanningCallback
    {
        private readonly IBleAdapter bleAdapter;
        private readonly List<DeviceInfo> devicesFound = new List<DeviceInfo>();

        public event EventHandler<StopScanEventArgs> OnStopScan;
        public event EventHandler<DeviceFoundEventArgs> OnDeviceFound;

        public BleAdapterEventWrapper(IBleAdapter bleAdapter)
        {
            this.bleAdapter = bleAdapter;
        }

        public void StartScan(ScanOptions options)
        {
            bleAdapter.StartScan(options, this);
        }

        /// <summary>
        /// Completes when the scan has stopped.
        /// </summary>
        public System.Threading.Tasks.Task StartScanAsync(ScanOptions options)
        {
            return bleAdapter.StartScanAsync(options, this);
        }

        public void StopScan(StopScanReason stopScanReason)
        {
            bleAdapter.StopScan(stopScanReason);
        }

        public IBleDevice GetDeviceByAddress(string address)
        {
            return bleAdapter.GetDeviceByAddress(address);
        }

        void IScanningCallback.OnStart()
        {
            lock (devicesFound)
            {
                devicesFound.Clear();
            }
        }

        /// <summary>
        /// The event carries a copy of the devices reported during the scan.
        /// </summary>
        void IScanningCallback.OnStop(StopScanReason stopScanReason)
        {
            DeviceInfo[] devices;
            lock (devicesFound)
            {
                devices = devicesFound.ToArray();
            }
            OnStopScan?.Invoke(this, new StopScanEventArgs(stopScanReason, devices));
        }

        void IScanningCallback.OnDeviceFound(DeviceInfo deviceInfo)
        {
            lock (devicesFound)
            {
                devicesFound.Add(deviceInfo);
            }
            OnDeviceFound?.Invoke(this, new DeviceFoundEventArgs(deviceInfo));
        }
    }
}
