using System;

namespace EvdaFen.Konnect.Core.Ble
{
    /// <summary>
    /// Thrown when a scan is asked for while the adapter's Bluetooth is not on.
    /// </summary>
    public class BluetoothNotAvailableException : Exception
    {
        public BluetoothNotAvailableException() : base("Bluetooth is not available")
        {
        }
    }
}
