using System;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// Status of the secondary locks behind a lock.
    /// </summary>
    public class SecondaryLockStatusEventArgs : EventArgs
    {
        public SecondaryLockStatusResult SecondaryLockStatusResult { get; set; }
    }
}
