/*
 * Maps the FieldPersonAppLockerActivity table, whose door events carry site, door configuration,
 * door number and lock ids as well as the field person. It is marked obsolete in favour of
 * FieldPersonAppLockActivity. Both private builders stamp the current local time, a new GUID
 * correlation id and the mobile app as the event source. The six-argument builder fills every
 * location field and turns the integer door number into text. The three-argument builder sets only
 * the person and lock ids, leaving the site, door configuration and door number at their defaults.
 * Only open and close events can be created, and both go through the six-argument builder.
 */
using System;
using SQLite;
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Common.Data
{
    [Obsolete("Replaced by FieldPersonAppLockActivity")]
    [Table("FieldPersonAppLockerActivity")]
    public class FieldPersonAppLockerActivity
    {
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
        public int SiteId
        {
            get;
            set; 
        }

        [NotNull]
        public short DoorConfigurationId
        {
            get; 
            set; 
        }

        /// <summary>
        /// The value is stored in a column named DoorId even though the property is called
        /// DoorNumber, so any raw SQL against this table must use DoorId.
        /// </summary>
        [NotNull, Column("DoorId")]
        public string DoorNumber
        {
            get; 
            set; 
        }

        /// <summary>
        /// Both builders write their lock id here: the six-argument one from konnectLockId and the
        /// three-argument one from lockId.
        /// </summary>
        [NotNull]
        public int KonnectLockId
        {
            get; 
            set; 
        }

        [NotNull]
        public int FieldPersonId
        {
            get; 
            set; 
        }

        public AppLockerDoorEventType EventType
        {
            get; 
            set; 
        }

        [Obsolete("Use the simpler method with fewer args, until all clients are off this version")]
        private static FieldPersonAppLockerActivity GenerateEvent( 
            int fieldPersonId, int siteId, short doorConfigurationId, 
            int doorNumber, int konnectLockId, AppLockerDoorEventType eventType )
        {
            // doorNumber is converted with ToString, so a door number of 5 is stored as the text
            // "5" in the DoorId column.
            return new FieldPersonAppLockerActivity
            {
                EventTime = DateTimeOffset.Now.ToString(),
                CorrelationId = Guid.NewGuid().ToString(),
                EventSource = AppLockerDoorEventSource.SeldavanMobileApp,
                SiteId = siteId,
                DoorConfigurationId = doorConfigurationId,
                DoorNumber = doorNumber.ToString(),
                FieldPersonId = fieldPersonId,
                KonnectLockId = konnectLockId,
                EventType = eventType
            };
        }
        
        /// <summary>
        /// Because SiteId and DoorConfigurationId are not set here, they stay 0 and DoorNumber
        /// stays null.
        /// </summary>
        private static FieldPersonAppLockerActivity GenerateEvent( 
            int fieldPersonId, int lockId, AppLockerDoorEventType eventType )
        {
            return new FieldPersonAppLockerActivity
            {
                EventTime = DateTimeOffset.Now.ToString(),
                CorrelationId = Guid.NewGuid().ToString(),
                EventSource = AppLockerDoorEventSource.SeldavanMobileApp,
                FieldPersonId = fieldPersonId,
                KonnectLockId = lockId,
                EventType = eventType
            };
        }

        /// <summary>
        /// This and GenerateCloseDoorEvent take the same five ids and differ only in the event type
        /// they pass to the six-argument builder.
        /// </summary>
        [Obsolete("Use the simpler method with fewer args, until all clients are off this version")]
        public static FieldPersonAppLockerActivity GenerateOpenDoorEvent( 
            int fieldPersonId, int siteId, short doorConfigurationId, int doorNumber, int konnectLockId )
        {
            return GenerateEvent( fieldPersonId, siteId, doorConfigurationId, doorNumber, konnectLockId, AppLockerDoorEventType.DoorOpened );
        }

        [Obsolete("Use the simpler method with fewer args, until all clients are off this version")]
        public static FieldPersonAppLockerActivity GenerateCloseDoorEvent( 
            int fieldPersonId, int siteId, short doorConfigurationId, int doorNumber, int konnectLockId )
        {
            return GenerateEvent( fieldPersonId, siteId, doorConfigurationId, doorNumber, konnectLockId, AppLockerDoorEventType.DoorClosed );
        }
    }
}
