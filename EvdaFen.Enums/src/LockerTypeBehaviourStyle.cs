/*
 * Behaviour styles for locker types, numbered from 1; the default value zero names no member.
 */
namespace EvdaFen.Enums
{
    public enum LockerTypeBehaviourStyle
    {
        IBox = 1,
        Lockbox = 2,
        DeliveriesNotAllowed = 3,
        Stockonnect = 4
    }
}
