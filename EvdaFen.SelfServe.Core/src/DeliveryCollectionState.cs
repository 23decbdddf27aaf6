/*
 * States of a delivery's collection. It shares every DoorOpenResult value except Cancelled, and
 * adds Available, InvalidDynamicState and NotAvailable.
 */
namespace EvdaFen.SelfServe.App.Common.Models
{
    public enum DeliveryCollectionState
    {
        Available,
        Success,
        Error,
        FatalError,
        NoMoreDoors,
        UnableToConnect,
        SignInFailed,
        NoLongerAvailableForOperation,
        InvalidDynamicState,
        NotAvailable
    }
}
