/*
 * Event data for a device state transition, with the previous and new state and an optional error
 * code.
 */
using System;

namespace EvdaFen.Konnect.Core.Ble.Events
{
    public class DeviceStateChangedEventArgs : EventArgs
    {
        public string Address { get; set; }
        public BleDeviceState OldState { get; set; }
        public BleDeviceState State { get; set; }
        public string ErrorCode { get; set; }
    }
}
