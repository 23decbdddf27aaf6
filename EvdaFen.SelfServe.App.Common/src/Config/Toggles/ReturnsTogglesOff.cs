namespace EvdaFen.SelfServe.App.Common.Config.Toggles
{
    /// <summary>
    /// The rest of the returns toggles that are always off: every switch reads false, no locks are
    /// reported found, and writes are ignored.
    /// </summary>
    public partial class ReturnsTogglesOff
    {
        public LocksFoundResult LocksFound { get => LocksFoundResult.NoLocksFound; set { } }
        public bool Connected { get => false; set { } }
        public bool SiteDataRetrieved { get => false; set { } }
        public bool DoorOpened { get => false; set { } }
        public bool AvailableDoorsAtSiteNotFoundInScan { get => false; set { } }
        public bool ValidDoor { get => false; set { } }
    }
}
