/*
 * An operation reports which locks it supports and builds a request from a lock's LockInfo.
 */
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.AppLockAccess.Operations
{
    public interface ILockOperation
    {
        LockOperationRequest CreateRequest(LockInfo lockInfo);

        bool Supports(LockInfo lockInfo);
    }
}
