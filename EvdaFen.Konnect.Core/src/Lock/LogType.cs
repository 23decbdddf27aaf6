/*
 * Event codes read from a lock's log, covering door open and close, wrong auth codes, battery bus
 * errors, reset causes, BLE errors, clock events, session events and on-demand wake.
 */
namespace EvdaFen.Konnect.Core.Lock
{
    public enum LogType
    {
        /// <summary>
        /// Unknown is -1, not 0, so default(LogType) is DoorOpen rather than Unknown.
        /// </summary>
        Unknown = -1,
        DoorOpen = 0,
        DoorClose = 1,
        IncorrectAuthCode = 2,
        BatteryI2cMuxError = 3,
        BatteryI2cError = 4,
        BatteryI2cTimeout = 5,
        ResetWatchdog = 6,
        ResetButton = 7,
        ResetProtectionFault = 8,
        ResetBrownOut = 9,
        BleHardwareError = 10,
        BleInvalidParameter = 11,
        BleInvalidOperation = 12,
        BleMemoryAllocationError = 13,
        ResetHfiHandle = 14,
        FactoryTest = 15,
        RtcClockStopped = 16,
        RtcUpdated = 17,
        RtcErrorSetting = 18,
        RtcErrorReading = 19,
        RebootRequest = 20,
        CorrelationIdChanged = 21,
        LockSessionExpired = 22,
        LockSessionReset = 23,
        OnDemandWake = 24
    }
}
