namespace EvdaFen.SelfServe.Core.AppLocker
{
    /// <summary>
    /// Represents the key needed by an AppLocker for access to a site and a specific door/configID in that site
    /// </summary>
    public class AppLockerKey
    {
        /// <summary>
        /// Seldavan's ID for the site
        /// </summary>
        public int SeldavanSiteId { get; set; }
        /// <summary>
        /// The external ID that the company has for the site
        /// </summary>
        public string SeldavanSiteExternalId { get; set; }
        /// <summary>
        /// The display name for the site
        /// </summary>
        public string SeldavanSiteDisplayName { get; set; }
        /// <summary>
        /// Seldavan's ID for thkonnect door configuration
        /// </summary>
        public short SeldavanDoorConfigurationId { get; set; }
        /// <summary>
        /// The external ID that the company has for the smart lock
        /// </summary>
        public string SeldavanDoorId { get; set; }
    }
}
