/*
 * Defines a SQLite row that records a door event on a lock with no person attached. The static
 * factories build these rows, and the public ones differ only in the event type they pass. Each
 * row gets the current local time as a string, a new GUID as its correlation id, the mobile app as
 * its event source, and the given lock id.
 */
using EvdaFen.Enums;
using SQLite;
using System;

namespace EvdaFen.SelfServe.App.Common.Data
{
    [Table("AnonymousAppLockActivity")]
    public class AnonymousAppLockActivity
    {
        /// <summary>
        /// The factories never set Id, so it stays 0 until SQLite assigns it when the row is
        /// inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id
        { 
            get; 
            set;
        }

        [NotNull, MaxLength(32)]
        public string CorrelationId
        { 
            get; 
            set;
        }

        [NotNull]
        public string EventTime
        { 
            get;
            set;
        }

        [NotNull]
        public AppLockerDoorEventSource EventSource
        { 
            get;
            set; 
        }
        
        [NotNull]
        public int LockId
        { 
            get;
            set; 
        }

        /// <summary>
        /// This is the only data column without NotNull, but GenerateEvent sets it on every row it
        /// creates.
        /// </summary>
        public AppLockerDoorEventType EventType
        { 
            get; 
            set;
        }

        /// <summary>
        /// Each call makes a new GUID, so no two events share a correlation id. The type has no
        /// person column, so the lock id, time and event type are all that a row holds about who
        /// opened or closed the door.
        /// </summary>
        private static AnonymousAppLockActivity GenerateEvent(int lockId, AppLockerDoorEventType eventType)
        {
            return new AnonymousAppLockActivity
            {
                EventTime = DateTimeOffset.Now.ToString(),
                CorrelationId = Guid.NewGuid().ToString(),
                
                // Wipe out user info for anonymous
                EventSource = AppLockerDoorEventSource.SeldavanMobileApp,
                LockId = lockId,
                EventType = eventType
            };
        }

        public static AnonymousAppLockActivity GenerateOpenDoorEvent(int lockId)
        {
            return GenerateEvent(lockId, AppLockerDoorEventType.DoorOpened);
        }

        public static AnonymousAppLockActivity GenerateCloseDoorEvent(int lockId)
        {
            return GenerateEvent(lockId, AppLockerDoorEventType.DoorClosed);
        }

        public static AnonymousAppLockActivity GenerateReOpenDoorEvent(int lockId)
        {
            return GenerateEvent(lockId, AppLockerDoorEventType.DoorReopened);
        }

        public static AnonymousAppLockActivity GenerateReCloseDoorEvent(int lockId)
        {
            return GenerateEvent(lockId, AppLockerDoorEventType.DoorReclosed);
        }
    }
}
