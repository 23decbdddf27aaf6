/*
 * Seven modal display modes for collections and returns. Values are positional from 0, so
 * appending a member keeps the existing numbers.
 */
namespace EvdaFen.SelfServe.App.Features.LockerDoors.DynamicCollections
{
    public enum DoorOpenModalDisplayMode
    {
        DoorOpenForCollections,
        DoorStillOpenForCollections,
        DoorOpenForReturns,
        DoorStillOpenForReturns,
        VerifyCollections,
        VerifyReturns,
        DoorOpenForReturnsEnhanced
    }
}
