using System;
using System.Collections.Generic;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// Raised when a lock scan stops, with the locks found since it started.
    /// </summary>
    public class StopScanEventArgs : EventArgs
    {
        public List<LockInfo> LocksFound { get; set; }
    }
}
