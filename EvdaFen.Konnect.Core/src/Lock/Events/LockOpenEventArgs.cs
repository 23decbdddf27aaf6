using System;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// The result of an open request, successful or not.
    /// </summary>
    public class LockOpenEventArgs : EventArgs
    {
        public LockOpenResult LockOpenResult { get; set; }
    }
}
