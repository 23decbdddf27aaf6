/*
 * Base for requests aimed at an MLock hub controller; GetController returns the controller lock
 * itself, or a door's controller, and null for any other lock.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public abstract class MLockControllerRequest : LockOperationRequest
    {
        public MLockControllerRequest(LockOperation lockOperation, int? lockId, int userId, string key) : base(lockOperation, lockId, userId, key)
        {
        }

        public MLock GetController(Lock.Locks.Lock @lock)
        {
            return (@lock as MLock) ?? (@lock as MLockDoor)?.MLockController;
        }
    }
}
