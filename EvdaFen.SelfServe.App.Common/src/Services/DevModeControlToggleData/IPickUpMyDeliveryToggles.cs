/*
 * Settable flags for the pick up my delivery flow. One switches enhancements on and one chooses
 * whether the control toggles are used. Each of the rest stands for one condition of the flow,
 * such as Bluetooth availability, data connection, locks found, a locker opening error or a door
 * still open.
 */
namespace EvdaFen.SelfServe.App.Common.Services.DevModeControlToggleData
{
    public interface IPickUpMyDeliveryToggles
    {
        bool PickUpMyDeliveryEnhancementsOn { get; set; }

        bool UseControlToggles { get; set; }

        bool BluetoothAvailable { get; set; }

        bool DataConnected { get; set; }

        bool DeliveryItemDataRetrieved { get; set; }

        bool ExpectedDoors { get; set; }

        bool ErrorWhileScanning { get; set; }

        bool AnyLocksFound { get; set; }

        bool ExpectedLocksFound { get; set; }

        bool UnexpectedLocksFound { get; set; }

        bool ErrorOpeningLocker { get; set; }

        bool AnyLockersOpened { get; set; }

        bool DoorStillOpen { get; set; }
    }
}
