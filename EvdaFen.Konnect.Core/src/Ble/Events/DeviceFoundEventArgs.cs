/*
 * Event data wrapping the DeviceInfo of a device found during a scan.
 */
using System;

namespace EvdaFen.Konnect.Core.Ble.Events
{
    public class DeviceFoundEventArgs : EventArgs
    {
        public DeviceFoundEventArgs(DeviceInfo deviceInfo)
        {
            this.DeviceInfo = deviceInfo;
        }

        public DeviceInfo DeviceInfo { get; }
    }
}
