/*
 * Turns hub debugging on or off through the controller resolved from the target lock.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockSetDebuggingRequest : MLockControllerRequest
    {
        public bool Enabled { get; }

        public MLockSetDebuggingRequest(int lockId, int userId, string key, bool enabled) : base(LockOperation.MLockSetDebugging, lockId, userId, key)
        {
            Enabled = enabled;
        }

        /// <summary>
        /// Creates a fresh response on each run; true is returned even when no controller is found.
        /// </summary>
        public override bool Execute(Lock.Locks.Lock @lock)
        {
            Result = new MLockSetDebuggingResponse(this);
            GetController(@lock)?.Execute(this);
            return true;
        }
    }
}
