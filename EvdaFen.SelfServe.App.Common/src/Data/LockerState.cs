/*
 * SQLite row recording a locker's dynamic state at one moment, identified either by lock id or by
 * site and door number. Whichever identifier is not given stays null. The id is assigned by SQLite
 * on insert.
 */
using System;
using EvdaFen.Enums;
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data
{
    [Table("LockerState")]
    public class LockerState
    {
        /// <summary>
        /// Parameterless constructor used by sqlite-net to build rows; it leaves Timestamp null,
        /// which the NotNull column refuses on insert unless it is set.
        /// </summary>
        public LockerState()
        {
        }

        public LockerState(int lockId, DynamicLockerState currentDynamicState)
        {
            LockId = lockId;
            CurrentDynamicState = currentDynamicState;
            // "o" is the round-trip format with the local offset, so text order matches time order
            // only among rows with the same offset.
            Timestamp = DateTimeOffset.Now.ToString("o");
        }

        public LockerState(int siteId, int doorNumber, DynamicLockerState currentDynamicState)
        {
            SiteId = siteId;
            DoorNumber = doorNumber;
            CurrentDynamicState = currentDynamicState;
            Timestamp = DateTimeOffset.Now.ToString("o");
        }


        /// <summary>
        /// Primary key
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Lock Id
        /// </summary>
        public int? LockId { get; set; }

        /// <summary>
        /// Door Number
        /// </summary>
        public int? DoorNumber { get; set; }

        /// <summary>
        /// Site Id
        /// </summary>
        public int? SiteId { get; set; }

        /// <summary>
        /// Current Locker State
        /// </summary>
        [NotNull
        ]
        public DynamicLockerState CurrentDynamicState { get; set; }

        /// <summary>
        /// Date Time
        /// </summary>
        [NotNull]
        public string Timestamp { get; set; }
    }
}
