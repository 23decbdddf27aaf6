/*
 * Sets which doors to open or reopen for engineer collections, engineer returns or collection
 * codes, and opens them. OpenNextDoorAsync takes no doors itself and returns one
 * SiteDoorLockOpenResult per call. The door lists reach the service only through the Set methods.
 * CancelOpening and UpdateLockerState need no list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IDynamicDoorService
    {
        Task SetEngineerCollectionDoorsToOpenAsync(IList<IAppLockModel> scannedLocks);
        Task SetEngineerReturnDoorsToOpenAsync(IList<IAppLockModel> scannedLocks);
        void SetDoorsToReopen(IList<IAppLockModel> appLocks);
        Task<SiteDoorLockOpenResult> OpenNextDoorAsync(bool returnSignInFailure = false);
        void CancelOpening();
        void UpdateLockerState(int lockId, DynamicLockerState lockerState);
        /// <summary>
        /// The company code and collection code are passed as strings, and anonymous marks an
        /// operation with no signed-in identity.
        /// </summary>
        void SetCollectionCodeDoorsToOpenAsync(IList<IAppLockModel> scannedLocks, string companyCode, string collectionCode, bool anonymous);
        void CollectionCodeSetDoorsToReopen(IList<IAppLockModel> scannedLocks, bool anonymous);
    }
}
