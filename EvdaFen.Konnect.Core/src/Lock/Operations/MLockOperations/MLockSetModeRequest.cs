/*
 * Sets the hub's operating mode through the controller resolved from the target lock;
 * MLockSetConfigurationRequest queues it as its final step.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockSetModeRequest : MLockControllerRequest
    {
        public MLockMode MLockMode { get; }

        public MLockSetModeRequest(int lockId, int userId, string key, MLockMode mLockMode) : base(LockOperation.MLockSetMode, lockId, userId, key)
        {
            MLockMode = mLockMode;
        }

        /// <summary>
        /// Creates a fresh response on each run, and returns true even without a controller.
        /// </summary>
        public override bool Execute(Lock.Locks.Lock @lock)
        {
            Result = new MLockSetModeResponse(this);
            GetController(@lock)?.Execute(this);
            return true;
        }
    }
}
