/*
 * Turns BLE scan results into beacon events: a caller starts a scan with StartScan or
 * ScanForBeacon, and each of these records the group filter and stops any running adapter scan.
 * Each reported device then reaches OnDeviceFound, which wraps Eddystone frames and hands them to
 * BeaconFound. BeaconFound applies the group check before OnBeaconFound fires. The groups field is
 * shared by the scan methods and BeaconFound, so one of the scan methods must run before devices
 * are reported.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.Konnect.Core.Beacon
{
    public abstract class BeaconClientBase : IBleStateChangedCallback
    {
        public delegate void BeaconScanStartedEventHandler(object sender, BeaconScanStartedEventArgs e);
        public delegate void BeaconScanCompletedEventHandler(object sender, BeaconScanCompletedEventArgs e);
        public delegate void BeaconFoundEventHandler(object sender, BeaconFoundEventArgs e);

        /// <summary>
        /// Nothing in this class assigns bleAdapter; a derived class must set it before StartScan,
        /// StopScan or ScanForBeacon, each of which dereferences it.
        /// </summary>
        public BleAdapterEventWrapper BleAdapter { get { return bleAdapter; } }

        protected BleAdapterEventWrapper bleAdapter;

        public event BeaconScanStartedEventHandler OnBeaconScanStarted;
        public event BeaconScanCompletedEventHandler OnBeaconScanCompleted;
        public event BeaconFoundEventHandler OnBeaconFound;

        /// <summary>
        /// Five seconds; StartBleScan passes it to the adapter as whole seconds.
        /// </summary>
        protected readonly TimeSpan SCAN_DURATION = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Protected so derived classes can read the filter recorded by the last StartScan or
        /// ScanForBeacon call.
        /// </summary>
        protected bool includeIBeacons;
        protected string address;
        private System.Collections.Generic.IEnumerable<string> groups;

        /// <summary>
        /// Only records the filter, stops any running scan and raises OnBeaconScanStarted; the
        /// adapter scan itself is started through StartBleScan.
        /// </summary>
        public virtual void StartScan(bool includeIBeacons, System.Collections.Generic.IEnumerable<string> groups)
        {
            this.address = null;
            this.includeIBeacons = includeIBeacons;
            this.groups = groups;
            this.bleAdapter.StopScan(StopScanReason.User);
            this.OnBeaconScanStarted?.Invoke(this, new BeaconScanStartedEventArgs());
        }

        public virtual void StopScan()
        {
            this.bleAdapter.StopScan(StopScanReason.User);
        }

        public async Task ScanForBeacon(string macAddress)
        {
            this.includeIBeacons = true;
            // An empty group list makes BeaconFound let every beacon through.
            this.groups = new string[0];
            this.address = macAddress;

            // Add ':' every two characters
            if (macAddress.Length == 12)
            {
                // For example "AABBCCDDEEFF" is split into six two-character pairs and joined as
                // "AA:BB:CC:DD:EE:FF"; an address of any other length is used unchanged.
                var output = Enumerable.Range(0, macAddress.Length / 2).Select(i => macAddress.Substring(i * 2, 2));
                this.address = string.Join(":", output);
            }

            this.bleAdapter.StopScan(StopScanReason.User);

            await this.bleAdapter.StartScanAsync(new ScanOptions
            {
                ScanType = ScanType.Unique,
                ScanDuration = 10,
                MustIncludeName = false,
                IncludeBeacons = true,
                Address = this.address
            });
        }

        protected void StartBleScan()
        {
            this.bleAdapter.StartScan(new ScanOptions
            {
                ScanType = ScanType.All,
                ScanDuration = (int)this.SCAN_DURATION.TotalSeconds,
                MustIncludeName = false,
                IncludeBeacons = true
            });
        }

        protected void BeaconFound(BeaconFoundEventArgs e)
        {
            // A beacon is dropped only when groups is non-empty and holds no case-insensitive
            // match for its Uuid, so groups {"abc"} lets Uuid "ABC" through.
            if (groups.Any() && !groups.Contains(e.Uuid, StringComparer.InvariantCultureIgnoreCase))
            {
                return;
            }
            this.OnBeaconFound?.Invoke(this, e);
        }

        public virtual void OnDeviceFound(DeviceInfo deviceInfo)
        {
            // Only Eddystone devices raise an event here; their namespace id becomes the Uuid
            // compared against groups.
            if (deviceInfo is EddyStoneBeacon er)
            {
                this.BeaconFound(new EddyStoneBeaconFoundEventArgs(deviceInfo)
                {
                    Uuid = er.NamespaceId,
                    InstanceId = er.InstanceId,
                    InstanceIdBytes = er.InstanceIdBytes
                });
            }
        }

        protected void EmitOnBeaconScanCompleted()
        {
            this.OnBeaconScanCompleted?.Invoke(this, new BeaconScanCompletedEventArgs());
        }

        public void OnChanged(BleState state)
        {
        }
    }
}
