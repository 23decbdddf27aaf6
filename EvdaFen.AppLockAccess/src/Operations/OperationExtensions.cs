/*
 * Tells whether a request opens the lock, either directly or through any step of a custom request.
 */
using System.Linq;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.AppLockAccess.Operations
{
    public static class OperationExtensions
    {
        public static bool OpensLock(this LockOperationRequest lor)
        {
            if (lor.LockOperation == LockOperation.Open)
            {
                return true;
            }

            // A non-custom request that is not Open has no inner steps to inspect, so it returns
            // false.
            if (!(lor is CustomOperationRequest cor))
            {
                return false;
            }

            return cor.LockOperations.Any(x => x.LockOperation == LockOperation.Open);
        }
    }
}
