/*
 * Defines a SQLite row that records a door event together with the id of the field person who
 * caused it. The static factories feed one private builder, which stamps the current local time, a
 * new GUID correlation id and the mobile app as the source. Only the open-door factory can mark an
 * event as part of a job-based collection; the close, reopen and reclose factories rely on the
 * builder's default, so their rows always store false.
 */
using System;
using EvdaFen.Enums;
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data
{

    [Table("FieldPersonAppLockActivity")]
    public class FieldPersonAppLockActivity
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [NotNull, MaxLength(32)]
        public string CorrelationId { get; set; }

        [NotNull]
        public string EventTime { get; set; }

        [NotNull]
        public AppLockerDoorEventSource EventSource { get; set; }

        [NotNull]
        public int LockId { get; set; }

        /// <summary>
        /// This is required on every row, unlike the anonymous activity table, which has no person
        /// column at all.
        /// </summary>
        [NotNull]
        public int FieldPersonId { get; set; }

        public AppLockerDoorEventType EventType { get; set; }

        /// <summary>
        /// Defaults to <c>false</c>. Indicates if this open event is for a delivery, or part of the job based
        /// collection flow. There are no close, re-open or re-close variations, so these properties are ignored.
        /// </summary>
        public bool IsJobBasedCollection { get; set; } = false;

        /// <summary>
        /// isJobBasedCollection defaults to false, so the close, reopen and reclose factories don't
        /// need to pass it.
        /// </summary>
        private static FieldPersonAppLockActivity GenerateEvent( int fieldPersonId, int lockId,
            AppLockerDoorEventType eventType, bool isJobBasedCollection = false )
        {
            return new FieldPersonAppLockActivity
            {
                EventTime = DateTimeOffset.Now.ToString(),
                CorrelationId = Guid.NewGuid().ToString(),
                EventSource = AppLockerDoorEventSource.SeldavanMobileApp,
                FieldPersonId = fieldPersonId,
                LockId = lockId,
                EventType = eventType,
                IsJobBasedCollection = isJobBasedCollection
            };
        }

        /// <summary>
        /// This is the only public factory that forwards the collection flag; for example,
        /// GenerateOpenDoorEvent(7, 12, true) yields a DoorOpened row for person 7 on lock 12 with
        /// IsJobBasedCollection set to true.
        /// </summary>
        public static FieldPersonAppLockActivity GenerateOpenDoorEvent( int fieldPersonId, int lockId,
            bool isJobBasedCollection = false )
        {
            return GenerateEvent( fieldPersonId, lockId, AppLockerDoorEventType.DoorOpened, isJobBasedCollection );
        }

        public static FieldPersonAppLockActivity GenerateCloseDoorEvent( int fieldPersonId, int lockId )
        {
            return GenerateEvent( fieldPersonId, lockId, AppLockerDoorEventType.DoorClosed );
        }

        public static FieldPersonAppLockActivity GenerateReOpenDoorEvent( int fieldPersonId, int lockId )
        {
            return GenerateEvent( fieldPersonId, lockId, AppLockerDoorEventType.DoorReopened );
        }

        public static FieldPersonAppLockActivity GenerateReCloseDoorEvent( int fieldPersonId, int lockId )
        {
            return GenerateEvent( fieldPersonId, lockId, AppLockerDoorEventType.DoorReclosed );
        }
    }
}
