using System;
using System.Collections.Generic;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// Logs read from a lock during an open.
    /// </summary>
    public class LogsRetrievedEventArgs : EventArgs
    {
        public int LockId { get; set; }

        public IEnumerable<LockLog> Logs { get; set; }
    }
}
