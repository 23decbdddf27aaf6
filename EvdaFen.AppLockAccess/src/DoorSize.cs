/*
 * Door sizes from Small to ExtraLarge, with the values zero to three.
 */
namespace EvdaFen.AppLockAccess
{
    public enum DoorSize
    {
        Small = 0,
        Medium = 1,
        Large = 2,
        ExtraLarge = 3
    }
}
