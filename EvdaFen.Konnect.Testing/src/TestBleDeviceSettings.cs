using EvdaFen.Konnect.Core.Lock;

namespace EvdaFen.Konnect.Testing.Locks
{
    /// <summary>
    /// What a simulated lock shows over BLE: its type (and so its firmware) and how its door
    /// behaves.
    /// </summary>
    public class TestBleDeviceSettings
    {
        public LockType LockType { get; set; } = LockType.Eleven;

        /// <summary>
        /// Seconds after an open until the door closes by itself; 0 leaves it open.
        /// </summary>
        public int CloseAfter { get; set; } = 5;

        public bool InitiallyOpen { get; set; }
    }
}
