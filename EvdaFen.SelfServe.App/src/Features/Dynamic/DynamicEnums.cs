/*
 * Two enums name the states of a door-opening display and of a locker-search display. Neither sets
 * explicit values, so each member's number is its position, starting at 0.
 */
namespace EvdaFen.SelfServe.App.Features.Dynamic
{
    public enum DoorOpeningDisplayMode
    {
        OpeningDoors,
        NoDoorsOpened,
        OpeningCollectionsDoorsCompleted,
        OpeningReturnDoorsCompleted,
        Error,
        DoorOpened,
        ReopenCompleted
    }

    public enum LockerSearchDisplayMode
    {
        ScanningForDoors,
        DoorsFound,
        NoDoorsDetected,
        NoDoorsDetectedWithSticker,
        BluetoothIsNotAvailable,
        ErrorWhileScanning
    }
}
