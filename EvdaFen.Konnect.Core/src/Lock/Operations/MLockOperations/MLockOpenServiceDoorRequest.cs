/*
 * Asks the hub controller resolved from the target lock to open the service door.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockOpenServiceDoorRequest : MLockControllerRequest
    {
        public MLockOpenServiceDoorRequest(int? lockId, int userId, string key) : base(LockOperation.MLockOpenServiceDoor, lockId, userId, key)
        {
        }

        /// <summary>
        /// Creates the response on each run; true is returned even when no controller is resolved.
        /// </summary>
        public override bool Execute(Lock.Locks.Lock @lock)
        {
            Result = new MLockOpenServiceDoorResponse(this);
            GetController(@lock)?.Execute(this);
            return true;
        }
    }
}
