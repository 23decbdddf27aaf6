using System;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// A lock seen for the first time in the current scan.
    /// </summary>
    public class LockFoundEventArgs : EventArgs
    {
        public LockInfo LockInfo { get; set; }
    }
}
