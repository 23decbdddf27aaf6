using System;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// An operation completed on the lock.
    /// </summary>
    public class AppLockOperationSuccessEventArgs : EventArgs
    {
        public int LockId { get; }

        public LockOperationRequest Request { get; }

        public AppLockOperationSuccessEventArgs(int lockId, LockOperationRequest request)
        {
            LockId = lockId;
            Request = request;
        }
    }
}
