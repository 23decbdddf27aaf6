/*
 * Holds flags for the multi-size doors flow. The enhancements switch is read-only. The rest are
 * settable, one per condition such as Bluetooth availability, scan errors, locks found,
 * connection, site data and door state.
 */
namespace EvdaFen.SelfServe.App.Common.Config.Toggles
{
    public interface IMultiSizeDoorsToggles
    {
        bool MultiSizeDoorsEnhancementsOn { get; }
        bool UseControlToggles { get; set; }
        bool BluetoothAvailable { get; set; }
        bool ErrorWhileScanning { get; set; }
        bool AnyLocksFound { get; set; }
        bool AvailableLocksFound { get; set; }
        bool Connected { get; set; }
        bool SiteDataRetrieved { get; set; }
        bool DoorOpened { get; set; }
        bool AvailableDoorsAtSiteNotFoundInScan { get; set; }
        bool OneOrMorePotentialDoors { get; set; }
        bool DoorStillOpen { get; set; }
        bool FirstTimeDoorOpened { get; set; }
        bool FieldCompanyVerifyEnabled { get; set; }
        bool SkipConfirmForSameSizeDoors { get; set; }
    }
}
