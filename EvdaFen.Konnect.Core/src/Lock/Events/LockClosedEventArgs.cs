using System;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// A door was seen closed. A reason is given only when the close is assumed (e.g. the lock is
    /// out of range), not reported by the lock.
    /// </summary>
    public class LockClosedEventArgs : EventArgs
    {
        public long LockId { get; set; }

        public string Reason { get; set; }
    }
}
