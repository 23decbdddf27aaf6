using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data
{
    /// <summary>
    /// A locker door as the doors API describes it, stored for the site and, when the query named
    /// one, for the field user it was fetched for.
    /// </summary>
    [Table("LockerInfo")]
    public class LockerInfo : SQLiteExpirableObject
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int? FieldUserId { get; set; }

        [NotNull]
        public int SiteId { get; set; }

        [NotNull]
        public int DoorConfigurationId { get; set; }

        [NotNull, Indexed]
        public int LockId { get; set; }

        public int? DoorNumber { get; set; }

        public string SiteName { get; set; }

        public string SiteExternalId { get; set; }

        public FieldSupportDoorConfiguration FieldSupportDoorConfiguration { get; set; }

        public int? AssignedFieldCompanyId { get; set; }

        public int? DoorSizeCategory { get; set; }

        /// <summary>
        /// Required by SQLite-net for reading rows back.
        /// </summary>
        public LockerInfo()
        {
        }

        public LockerInfo(int? fieldUserId, int siteId, int doorConfigurationId, int lockId, int? doorNumber,
            string siteName, string siteExternalId,
            FieldSupportDoorConfiguration fieldSupportDoorConfiguration,
            int? assignedFieldCompanyId = null, int? doorSizeCategory = null)
        {
            FieldUserId = fieldUserId;
            SiteId = siteId;
            DoorConfigurationId = doorConfigurationId;
            LockId = lockId;
            DoorNumber = doorNumber;
            SiteName = siteName;
            SiteExternalId = siteExternalId;
            FieldSupportDoorConfiguration = fieldSupportDoorConfiguration;
            AssignedFieldCompanyId = assignedFieldCompanyId;
            DoorSizeCategory = doorSizeCategory;
        }

        /// <summary>
        /// One stored row is one locker, so a row read both by site and by field user is equal to
        /// itself.
        /// </summary>
        public override bool Equals(object obj) => obj is LockerInfo other && other.Id == Id;

        public override int GetHashCode() => Id;
    }
}
