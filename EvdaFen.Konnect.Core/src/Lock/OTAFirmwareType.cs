/*
 * Firmware families an over-the-air update targets. AppLock3 is listed last but holds 3, between
 * AppLock at 2 and Bruce at 4.
 */
namespace EvdaFen.Konnect.Core.Lock
{
    public enum OTAFirmwareType
    {
        Unknown = 0,
        Unsupported = 1,
        AppLock = 2,
        Bruce = 4,
        Cam2AppLock = 5,
        Hulk = 6,
        MLock = 7,
        MLock2 = 8,
        MLockHub = 9,
        AppLock3 = 3
    }
}
