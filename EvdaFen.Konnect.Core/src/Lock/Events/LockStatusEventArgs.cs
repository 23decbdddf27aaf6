using System;
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// Progress of an operation: its step and a free-text message.
    /// </summary>
    public class LockStatusEventArgs : EventArgs
    {
        public LockOperation LockOperation { get; set; }

        public LockStep LockStep { get; set; }

        public string Message { get; set; }
    }
}
