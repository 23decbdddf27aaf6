/*
 * Asks the hub for its configuration and collects the reply in an MLockGetConfigurationResult.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockGetConfigurationRequest : MLockControllerRequest
    {
        public MLockGetConfigurationRequest(int lockId, int userId, string key) : base(LockOperation.MLockGetConfiguration, lockId, userId, key)
        {
        }

        public override bool Execute(Lock.Locks.Lock @lock)
        {
            // Only an MLockDoor is routed to its controller; passing the MLock controller itself,
            // which GetController would accept, does nothing.
            Result = new MLockGetConfigurationResult(this);
            (@lock as MLockDoor)?.MLockController.Execute(this);
            return true;
        }
    }
}
