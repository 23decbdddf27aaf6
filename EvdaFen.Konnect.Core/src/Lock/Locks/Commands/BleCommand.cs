/*
 * Describes one BLE write: its payload, target service and characteristic, owning lock step, and
 * whether a reply notification is awaited, which defaults to true.
 */
namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
    public class BleCommand
    {
        public string Description { get; set; }

        public LockStep LockStep { get; set; }

        public string ServiceUuid { get; set; } 

        public string CharacteristicUuid { get; set; } 

        public bool NotificationExpected { get; set; } = true;

        public int? NotificationTimeoutDelay { get; set; }

        public byte[] Data { get; set; }

        public bool Disconnect { get; set; }
    }
}
