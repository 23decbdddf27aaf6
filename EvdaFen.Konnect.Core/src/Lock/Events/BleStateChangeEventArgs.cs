using System;
using EvdaFen.Konnect.Core.Ble;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// The adapter's Bluetooth state changed.
    /// </summary>
    public class BleStateChangeEventArgs : EventArgs
    {
        public BleState State { get; set; }
    }
}
