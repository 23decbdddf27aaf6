using System;

namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// The door closed. A Reason is given only when the close is assumed (lock out of range, lost
    /// connection), not reported by the lock.
    /// </summary>
    public class AppLockClosedEventArgs : EventArgs
    {
        public long LockId { get; }

        public string Reason { get; }

        public AppLockClosedEventArgs(long lockId, string reason)
        {
            LockId = lockId;
            Reason = reason;
        }
    }
}
