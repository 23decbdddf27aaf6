/*
 * Names door open and close events, with repeats as separate values.
 */
namespace EvdaFen.Enums
{
    public enum AppLockerDoorEventType
    {
        DoorOpened = 1,
        DoorClosed = 2,
        DoorReopened = 3,
        DoorReclosed = 4
    }
}
