/*
 * Lock states; Unknown is zero, so it is the enum's default value.
 */
namespace EvdaFen.AppLockAccess
{
    public enum AppLockState
    {
        Unknown = 0,
        Closed = 1,
        Opening=2,
        Open = 3
    }
}
