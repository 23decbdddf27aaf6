/*
 * Outcomes of a door opening attempt, from success through connection, sign-in and availability
 * failures.
 */
namespace EvdaFen.SelfServe.App.Common.Enums
{
    public enum DoorOpenResult
    {
        Success,
        Error,
        FatalError,
        Cancelled,
        NoMoreDoors,
        UnableToConnect,
        SignInFailed,
        NoLongerAvailableForOperation
    }
}
