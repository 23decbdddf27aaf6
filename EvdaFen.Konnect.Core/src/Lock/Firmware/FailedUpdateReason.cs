/*
 * Reasons a firmware update can fail. The members after Unknown take implicit values 1 through 4.
 */
namespace EvdaFen.Konnect.Core.Lock.Firmware
{
    public enum FailedUpdateReason
    {
        Unknown = 0,
        Timeout,
        MissingDetails,
        IncorrectFirmwareType,
        LockNotFound
    }
}
