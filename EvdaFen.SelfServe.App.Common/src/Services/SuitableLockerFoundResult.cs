namespace EvdaFen.SelfServe.App.Common.Services
{
    /// <summary>
    /// The locker chosen for a return: which bank, door and lock, and its door size category.
    /// </summary>
    public class SuitableLockerFoundResult
    {
        public int? DoorNumber { get; }
        public string SiteExternalId { get; }
        public int LockId { get; }
        public int? DoorSizeCategory { get; }

        public SuitableLockerFoundResult(int? doorNumber, string siteExternalId, int lockId, int? doorSizeCategory)
        {
            DoorNumber = doorNumber;
            SiteExternalId = siteExternalId;
            LockId = lockId;
            DoorSizeCategory = doorSizeCategory;
        }
    }
}
