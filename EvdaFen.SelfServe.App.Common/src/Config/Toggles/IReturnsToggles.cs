/*
 * Settable flags for the returns flow, where the lock scan outcome is a three-way LocksFoundResult
 * rather than a bool.
 */
namespace EvdaFen.SelfServe.App.Common.Config.Toggles
{
    public interface IReturnsToggles
    {
        bool ReturnsEnhancementsOn { get; set; }
        bool UseControlToggles { get; set; }
        LocksFoundResult LocksFound { get; set; }
        bool Connected { get; set; }
        bool SiteDataRetrieved { get; set; }
        bool DoorOpened { get; set; }
        bool AvailableDoorsAtSiteNotFoundInScan { get; set; }
        bool ValidDoor { get; set; }
    }

    /// <summary>
    /// Tells no locks apart from locks found with or without available ones.
    /// </summary>
    public enum LocksFoundResult
    {
        NoLocksFound = 0,
        LockFoundWithAvailableLocks = 1,
        LocksFoundButNoAvailableLocks = 2
    }
}
