using System;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// A lock was skipped because the request's filter excludes it.
    /// </summary>
    public class LockFilteredEventArgs : EventArgs
    {
        public int LockId { get; set; }
    }
}
