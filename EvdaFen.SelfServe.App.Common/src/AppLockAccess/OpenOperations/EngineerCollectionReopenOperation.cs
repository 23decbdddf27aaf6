/*
 * Reopens a dynamic locker with an engineer key through a plain open request that leaves the
 * locker's custom data as it is.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;
using System.Linq;

namespace EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations
{
    public class EngineerCollectionReopenOperation: ILockOperation
    {
        private readonly string _engineerKey;

        /// <summary>
        /// Settable, so the user id sent in the request can be changed after construction and
        /// before CreateRequest is called.
        /// </summary>
        public int UserId { get; set; }

        public EngineerCollectionReopenOperation(string engineerKey, int userId)
        {
            _engineerKey = engineerKey;
            UserId = userId;
        }

        public LockOperationRequest CreateRequest(LockInfo lockInfo)
        {
            // The door id and the last known log id are both passed as 0, and no custom data is
            // changed.
            LockOpenRequest lockOpenRequest = new LockOpenRequest(lockInfo.Id, 0, UserId, _engineerKey, 0);
            return lockOpenRequest;
        }

        /// <summary>
        /// Narrower than EngineerCollectionOperation.Supports: only a dynamic lock in
        /// RandomCodeIssued or MasterLockerReopenEligible qualifies, so a locker in any other set
        /// state is refused, and non-dynamic locks return false.
        /// </summary>
        public bool Supports(LockInfo lockInfo)
        {
            if (lockInfo.LockCapabilities.Contains(LockCapabilities.Dynamic))
            {
                var customData = new DynamicCustomData(lockInfo.CustomData);
                return ((customData.DynamicState == DynamicLockerState.RandomCodeIssued) 
                            || (customData.DynamicState == DynamicLockerState.MasterLockerReopenEligible));
            }
            return false;
        }
    }
}
