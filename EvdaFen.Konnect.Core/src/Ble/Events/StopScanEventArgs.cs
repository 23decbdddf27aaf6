/*
 * Event data for the end of a scan, giving the reason it stopped together with a collection of
 * DeviceInfo entries.
 */
using System;
using System.Collections.Generic;

namespace EvdaFen.Konnect.Core.Ble.Events
{
    public class StopScanEventArgs : EventArgs
    {
        public StopScanReason StopScanReason { get; }
        public IEnumerable<DeviceInfo> Devices { get; }

        public StopScanEventArgs(StopScanReason stopScanReason, IEnumerable<DeviceInfo> devices)
        {
            this.StopScanReason = stopScanReason;
            this.Devices = devices;
        }
    }
}
