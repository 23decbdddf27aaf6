using System;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// The result of a request other than an open.
    /// </summary>
    public class LockOperationEventArgs : EventArgs
    {
        public LockOperationResult LockOperationResult { get; set; }
    }
}
