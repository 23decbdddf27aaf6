using EvdaFen.Enums;
using System;

namespace EvdaFen.SelfServe.Core.AppLocker.DoorActivity
{
    /// <summary>
    /// Common shape of a door event sent from a device. Events that belong to one open and close
    /// cycle share the same CorrelationId, and EventTime is the device's clock rather than the
    /// server's.
    /// </summary>
    public abstract class AppLockerActivity
    {
        /// <summary>
        /// This is client generated id, it can then be used to identify when the open/reopened and close pair up
        /// </summary>
        public Guid CorrelationId { get; set; }

        /// <summary>
        /// The timestamp from when the activity was made on the device
        /// </summary>
        public DateTimeOffset EventTime { get; set; }

        /// <summary>
        /// The type of device that sent the activity
        /// </summary>
        public AppLockerDoorEventSource EventSource { get; set; }

        /// <summary>
        /// The unique lock id
        /// </summary>
        public int LockId { get; set; }

        /// <summary>
        /// If we are pushing the openings\closings account for scenarios where the device ID or data is cleared by the user.
        /// We need to be able to show the cases and perform the job completion without the data (device ID) present
        /// </summary>
        public bool IsJobBasedCollection { get; set; }
    }

    /// <summary>
    /// Field person event; identifies who acted through FieldPersonId rather than through an
    /// AppLocker assigned to that person.
    /// </summary>
    public abstract class FieldPersonAppLockerActivity : AppLockerActivity
    {
        /// <summary>
        /// This is tied to the token which the device used to access multiple sites during a collection. We are tying the
        /// collect all behavior to this field person\field user, so that they can view the activity as they pushed it. The 
        /// host/company does not need to assign an AppLocker to the field person, because AppLocker's work on all sites.
        /// This lets us know who did the opening.
        /// </summary>
        public int FieldPersonId { get; set; }
    }

    /// <summary>
    /// Older event shape that names the door by site, configuration and door ID instead of a single
    /// LockId. It does not derive from AppLockerActivity, so it has no IsJobBasedCollection.
    /// </summary>
    [Obsolete]
    public abstract class FieldPersonAppLockerDoorActivity
    {
        /// <summary>
        /// This is client generated id, it can then be used to identify when the open/reopened and close pair up
        /// </summary>
        public Guid CorrelationId { get; set; }

        /// <summary>
        /// The timestamp from when the activity was made on the device
        /// </summary>
        public DateTimeOffset EventTime { get; set; }

        /// <summary>
        /// The type of device that sent the activity
        /// </summary>
        public AppLockerDoorEventSource EventSource { get; set; }

        /// <summary>
        /// The site ID the door is associated with
        /// </summary>
        public int SiteId { get; set; }

        /// <summary>
        /// The door configuration ID
        /// Should be static for the time being for simplicity in development
        /// </summary>
        public short DoorConfigurationId { get; set; }

        /// <summary>
        /// The door's external ID
        /// </summary>
        public string DoorId { get; set; }

        /// <summary>
        /// The unique lock id
        /// </summary>
        public int KonnectLockId { get; set; }

        /// <summary>
        /// This is tied to the token which the device used to access multiple sites during a collection. We are tying the
        /// collect all behavior to this field person\field user, so that they can view the activity as they pushed it. The 
        /// host/company does not need to assign an AppLocker to the field person, because AppLocker's work on all sites.
        /// This lets us know who did the opening.
        /// </summary>
        public int FieldPersonId { get; set; }
    }

    /// <summary>
    /// Older close event; FieldPersonClosedAppLocker takes its place.
    /// </summary>
    [Obsolete]
    public class FieldPersonClosedAppLockerDoor : FieldPersonAppLockerDoorActivity
    {

    }
    /// <summary>
    /// The event type itself is the action, so the four field person classes add no members. Reopen
    /// and reclose need their own types so they can be told apart from the first open and close of
    /// a pair.
    /// </summary>
    public class FieldPersonClosedAppLocker : FieldPersonAppLockerActivity
    {

    }

    /// <summary>
    /// Older open event; FieldPersonOpenedAppLocker takes its place.
    /// </summary>
    [Obsolete]
    public class FieldPersonOpenedAppLockerDoor : FieldPersonAppLockerDoorActivity
    {

    }
    public class FieldPersonOpenedAppLocker : FieldPersonAppLockerActivity
    {

    }

    public class FieldPersonReClosedAppLocker : FieldPersonAppLockerActivity
    {

    }

    public class FieldPersonReOpenedAppLocker : FieldPersonAppLockerActivity
    {

    }
}
