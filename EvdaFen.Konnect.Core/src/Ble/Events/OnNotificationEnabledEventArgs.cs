/*
 * Event data naming the service and characteristic whose notifications were enabled.
 */
using System;

namespace EvdaFen.Konnect.Core.Ble.Events
{
    public class OnNotificationEnabledEventArgs : EventArgs
    {
        public string ServiceUuid { get; set; }
        public string CharacteristicUuid { get; set; }
    }
}
