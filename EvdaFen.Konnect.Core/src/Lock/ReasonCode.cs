/*
 * Coded reasons such as BLE unavailable, lock not found, lost connection or interrupted lock
 * detection.
 */
namespace EvdaFen.Konnect.Core.Lock
{
    public enum ReasonCode 
    {
        Unknown = 0,
        NotApplicable = 1,
        BleUnavailable = 2,
        NotFound = 3,
        LostConnection = 4,
        LockDetectionInterrupted = 5
    }
}
