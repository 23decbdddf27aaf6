using System;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// A known lock advertised changed data.
    /// </summary>
    public class LockUpdatedEventArgs : EventArgs
    {
        public LockInfo LockInfo { get; set; }
    }
}
