/*
 * Scope of an MLock custom data read: all, all for the current key, or the current door.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public enum MLockGetCustomDataType
    {
        All = 0,
        AllForCurrentKey = 1,
        CurrentDoor = 2
    }
}
