/*
 * Event data carrying a notification value and the service and characteristic it came from.
 */
using System;

namespace EvdaFen.Konnect.Core.Ble.Events
{
    public class OnNotificationEventArgs : EventArgs
    {
        public string ServiceUuid { get; set; }
        public string CharacteristicUuid { get; set; }
        public byte[] Value { get; set; }
    }
}
