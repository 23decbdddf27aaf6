using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Services;

namespace EvdaFen.SelfServe.App.Core.Locks
{
    /// <summary>
    /// Handles all interactions with Bluetooth locks: scans, rented lock opening and the dynamic
    /// door sequence. Scan and open outcomes arrive as messages.
    /// </summary>
    public interface ILockController
    {
        /// <summary>
        /// The locks of the last scan, sorted into buckets; null before a scan or after a failed one.
        /// </summary>
        AppLocks Locks { get; }

        /// <summary>
        /// Null or empty targets scan for every lock nearby.
        /// </summary>
        Task FindNearbyLocksAsync(int[] targetLockIds = null);

        Task OpenRentedLockAsync(int lockId);

        Task PrepareToOpenDynamicDoorsForCollection();

        void PrepareToOpenDoorsWithCollectionCode(string companyCode, string collectionCode, bool anonymous);

        Task PrepareToOpenDynamicDoorForReturn(int lockId);

        Task PrepareToOpenDynamicDoorsForReturn();

        Task<SiteDoorLockOpenResult> OpenNextDoorAsync(bool returnSignInFailure = false);

        void CancelOpening();
    }
}
