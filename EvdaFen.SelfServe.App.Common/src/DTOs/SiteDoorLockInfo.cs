using System;
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Common.DTOs
{
    /// <summary>
    /// Represents a loaded site record
    /// </summary>
    public class SiteDoorLockInfo : IEquatable<SiteDoorLockInfo>
    {
        /// <summary>
        /// The site id used by the field support service
        /// </summary>
        public int SiteId { get; set; }

        /// <summary>
        /// The site door configuration id used by the field support service
        /// </summary>
        public int DoorConfigurationId { get; set; }
        
        /// <summary>
        /// The assigned field support service lock id
        /// </summary>
        public int LockId { get; set; }
        
        /// <summary>
        /// The door that contains the lock
        /// </summary>
        public int? DoorNumber { get; set; }

        /// <summary>
        /// The site name
        /// </summary>
        public string SiteName { get; set; }
        
        /// <summary>
        /// The evdafen site id
        /// </summary>
        public string SiteExternalId { get; set; }
        /// HACK: because the verbose door options were hacked into the simple config type, we need to preserve the value when
        /// performing actions like opening the door
        public FieldSupportDoorConfiguration FieldSupportDoorConfiguration { get; set; }

        /// <summary>
        /// Sometimes our site id will not match the site id in our lock assignment service
        /// When we find the match, we can preserve the id here for reference
        /// </summary>
        public int? AssignedFieldCompanyId { get; set; }

        public DoorSize DoorSize { get; set; }
        
        public SiteDoorLockInfo(int siteId, int doorConfigurationId, int lockId, int? doorNumber, string siteName, string siteExternalId, FieldSupportDoorConfiguration fieldSupportDoorConfiguration = FieldSupportDoorConfiguration.Simple, int? assignedFieldCompanyId = null, DoorSize doorSize = null)
        {
            SiteId = siteId;
            DoorConfigurationId = doorConfigurationId;
            LockId = lockId;
            DoorNumber = doorNumber;
            SiteName = siteName;
            SiteExternalId = siteExternalId;
            FieldSupportDoorConfiguration = fieldSupportDoorConfiguration;
            AssignedFieldCompanyId = assignedFieldCompanyId;
            DoorSize = doorSize;
        }

        /// <summary>
        /// Anything that is not a SiteDoorLockInfo, including null, compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as SiteDoorLockInfo);

        public override int GetHashCode()
        {
            // FNV-1 offset basis and prime; each step multiplies, then XORs in one field, so
            // changing the field order changes the result.
            var hash = unchecked((int) 2166136261);
            var prime = 16777619;

                hash = hash * prime ^ SiteId.GetHashCode();
                hash = hash * prime ^ DoorConfigurationId.GetHashCode();
                hash = hash * prime ^ LockId.GetHashCode();
                // Null fields are skipped rather than mixed in; equal records have the same nulls,
                // so their hashes still agree.
                if(DoorNumber != null)
                    hash = hash * prime ^ DoorNumber.GetHashCode();
                // String hashes can differ between runs, so keep this value in memory only.
                if(SiteName != null)
                    hash = hash * prime ^ SiteName.GetHashCode();
                if(SiteExternalId != null)
                    hash = hash * prime ^ SiteExternalId.GetHashCode();
                // DoorSize is left out, which stays consistent with Equals comparing it only by
                // reference.
                hash = hash * prime ^ FieldSupportDoorConfiguration.GetHashCode();
                if(AssignedFieldCompanyId != null)
                    hash = hash * prime ^ AssignedFieldCompanyId.GetHashCode();

            return hash;
        }

        /// <summary>
        /// Strings compare ordinally and case-sensitively, and nullable ints match when both are
        /// null. DoorSize matches only when both records hold the same instance or both hold null,
        /// so two separately built sizes make the records unequal.
        /// </summary>
        public bool Equals(SiteDoorLockInfo other) =>
            other != null &&
            SiteId == other.SiteId &&
            DoorConfigurationId == other.DoorConfigurationId &&
            LockId == other.LockId &&
            DoorNumber == other.DoorNumber &&
            string.Equals(SiteName, other.SiteName) &&
            string.Equals(SiteExternalId, other.SiteExternalId) &&
            FieldSupportDoorConfiguration == other.FieldSupportDoorConfiguration &&
            AssignedFieldCompanyId == other.AssignedFieldCompanyId &&
            (object) DoorSize == (object) other.DoorSize;
    }
}
