/*
 * Supplies the LockManagerEventWrapper that callers use to reach the lock manager.
 */
using EvdaFen.Konnect.Core.Lock;

namespace EvdaFen.SelfServe.App.Common.AppLockAccess
{
    public interface ILockManagerResolver
    {
        LockManagerEventWrapper GetLockManager();
    }
}
