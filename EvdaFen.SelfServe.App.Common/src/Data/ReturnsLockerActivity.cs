/*
 * SQLite row for one locker action within a returns flow, kept until the flow is finished. It
 * inherits a UTC creation time and a default 30-day expiry from its base class.
 */
using System;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.Models;
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data
{
    /// <summary>
    /// This is returns data - stored and batched up until we have finished our flow.
    /// </summary>
    [Table("ReturnsLockerActivity")]
    public class ReturnsLockerActivity : SQLiteExpirableObject
    {
        /// <summary>
        /// LockId is the primary key, so only one row per lock can exist. A second activity for the
        /// same lock conflicts on Insert, and InsertOrReplace overwrites the earlier one.
        /// </summary>
        [PrimaryKey] public int LockId { get; set; }

        [NotNull] public DateTime DateTime { get; set; }
        public int? FieldPersonId { get; set; }
        [NotNull] public Guid ReturnsFlowId { get; set; }
        public string SiteExternalId { get; set; }
        public int? DoorNumber { get; set; }
        [NotNull] public ReturnsLockerActivityCode ReturnsLockerActivityCode { get; set; }
        public int? DoorSizeCategory { get; set; }

        /// <summary>
        /// Used by sqlite-net to build rows; the base constructors still stamp the creation time
        /// and the default expiry.
        /// </summary>
        public ReturnsLockerActivity()
        {
        }

        public ReturnsLockerActivity(DateTime dateTime, int? fieldPersonId, Guid returnsFlowId, int lockId, string siteExternalId, int? doorNumber, ReturnsLockerActivityCode returnsLockerActivityCode, int? doorSizeCategory)
        {
            DateTime = dateTime;
            FieldPersonId = fieldPersonId;
            ReturnsFlowId = returnsFlowId;
            LockId = lockId;
            SiteExternalId = siteExternalId;
            DoorNumber = doorNumber;
            ReturnsLockerActivityCode = returnsLockerActivityCode;
            DoorSizeCategory = doorSizeCategory;
        }

        /// <summary>
        /// Chains to the full constructor, then replaces the 30-day default expiry set by the base
        /// class with the given UTC time.
        /// </summary>
        public ReturnsLockerActivity(DateTime dateTime, int? fieldPersonId, Guid returnsFlowId, int lockId, string siteExternalId, int? doorNumber, ReturnsLockerActivityCode returnsLockerActivityCode, int? doorSizeCategory, DateTime expiryDateTimeUtc) : this(dateTime, fieldPersonId, returnsFlowId, lockId, siteExternalId, doorNumber, returnsLockerActivityCode, doorSizeCategory)
        {
            ExpiryDateTimeUtc = expiryDateTimeUtc;
        }
    }
}
