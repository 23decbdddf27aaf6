/*
 * Settable flags for the reopen lockers flow, covering Bluetooth, scanning, lock discovery,
 * opening errors, reopened lockers and doors left open.
 */
namespace EvdaFen.SelfServe.App.Common.Config.Toggles
{
    public interface IReopenLockersToggles
    {
        bool UseControlToggles { get; set; }
        bool BluetoothAvailable { get; set; }
        bool ErrorWhileScanning { get; set; }
        bool AnyLocksFound { get; set; }
        bool DynamicLocksFound { get; set; }
        bool ErrorOpeningLocker { get; set; }
        bool AnyLockersReopened { get; set; }
        bool DoorStillOpen { get; set; }
    }
}
