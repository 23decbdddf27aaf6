using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Common.DTOs
{
    /// <summary>
    /// A recorded locker state as sent to the locker states API. A locker is named either by
    /// LockId or by SiteId plus DoorNumber.
    /// </summary>
    public class DoorStatus
    {
        public int? LockId { get; set; }
        public int? SiteId { get; set; }
        public int? DoorNumber { get; set; }
        public DynamicLockerState CurrentDynamicState { get; set; }
        public string Timestamp { get; set; }
    }
}
