/*
 * Reasons a locker is out of service; the default value zero means Maintenance.
 */
namespace EvdaFen.Enums
{
    public enum LockerOutOfServiceReason
    {
        Maintenance = 0,
        Restart = 1
    }
}
