using System;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// A lock was skipped because it refused the key.
    /// </summary>
    public class LockKeyFailedEventArgs : EventArgs
    {
        public int LockId { get; set; }
    }
}
