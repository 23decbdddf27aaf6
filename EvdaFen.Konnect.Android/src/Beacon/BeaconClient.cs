/*
 * Wraps an Android BLE adapter for beacon scanning. The constructor builds the adapter with its
 * own logger and wraps it so its results arrive as events. Each found device goes out either as an
 * iBeacon result or to the base handling. The adapter's stop event is passed on as scan
 * completion.
 */
using System.Collections.Generic;
using EvdaFen.Konnect.Android.Ble;
using EvdaFen.Konnect.Android.Logging;
using EvdaFen.Konnect.Core.Beacon;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Ble.Events;
using EvdaFen.Konnect.Core.Logging;
using Context = Android.Content.Context;

namespace EvdaFen.Konnect.Android.Beacon
{
    public class BeaconClient : BeaconClientBase
    {
        private readonly Logger logger;

        public BeaconClient(Context context)
        {
            logger = new Logger();

            var androidBleAdapter = new BleAdapter(context, logger);
            bleAdapter = new BleAdapterEventWrapper(androidBleAdapter);
            bleAdapter.OnDeviceFound += BleAdapter_OnDeviceFound;
            bleAdapter.OnStopScan += (sender, e) =>
            {              
                EmitOnBeaconScanCompleted();
            };
        }

        private void BleAdapter_OnDeviceFound(object sender, DeviceFoundEventArgs e)
        {
            // Only devices the adapter parsed as IBeaconInfo are reported with UUID, major and
            // minor, and only when iBeacons were requested; every other device goes to the base
            // handler.
            if (e.DeviceInfo is IBeaconInfo iBeaconInfo && includeIBeacons)
            {
                BeaconFound(new IBeaconFoundEventArgs(e.DeviceInfo)
                {
                    Uuid = iBeaconInfo.Uuid,
                    Major = iBeaconInfo.Major,
                    Minor = iBeaconInfo.Minor
                });
            }
            else
            {
                base.OnDeviceFound(e.DeviceInfo);
            }
        }

        public override void StartScan(bool includeIBeacons, IEnumerable<string> groups)
        {
            base.StartScan(includeIBeacons, groups);

            // Start scan
            base.StartBleScan();
        }

        private static readonly string TAG = typeof(BeaconClient).Name;
    }
}
