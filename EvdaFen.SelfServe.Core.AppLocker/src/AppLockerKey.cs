using System;
using EvdaFen.Enums;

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
        /// <summary>
        /// The site the key opens a door at; 0 for a key that is not tied to a site
        /// </summary>
        public int SiteId { get; set; }
        public string SiteExternalId { get; set; }
        public string SiteDisplayName { get; set; }
        public int DoorConfigurationId { get; set; }
        public int DoorNumber { get; set; }
        /// <summary>
        /// The lock the key opens; the app finds a scanned lock's key by this id
        /// </summary>
        public int LockId { get; set; }
        public AppLockerKeyTypes KeyType { get; set; }
        /// <summary>
        /// The key itself, as the lock is opened with it
        /// </summary>
        public string KeyValue { get; set; }
        public DateTimeOffset ExpiryTime { get; set; }
        /// <summary>
        /// The field person who shared the key; 0 when it is the holder's own
        /// </summary>
        public int SharedFromFieldPersonId { get; set; }
    }
}
