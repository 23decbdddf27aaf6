/*
 * Pings a node on a door, picked either by serial number or by its primary flag.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockPingNodeRequest : MLockControllerRequest
    {
        public string SerialNumber { get; }
        public bool Primary { get; }

        /// <summary>
        /// Looks up by serial number; Primary stays false.
        /// </summary>
        public MLockPingNodeRequest(int lockId,string serialNumber, int userId, string key) : base(LockOperation.MLockPingNode, lockId, userId, key)
        {
            SerialNumber = serialNumber;
        }

        /// <summary>
        /// Looks up by primary flag; SerialNumber stays null.
        /// </summary>
        public MLockPingNodeRequest(int lockId, bool primary, int userId, string key) : base(LockOperation.MLockPingNode, lockId, userId, key)
        {
            Primary = primary;
        }

        /// <summary>
        /// Runs on the door itself, not its controller, and only when the lock is an MLockDoor.
        /// </summary>
        public override bool Execute(Lock.Locks.Lock @lock)
        {
            Result = new MLockPingNodeResult(this);
            (@lock as MLockDoor)?.Execute(this);
            return true;
        }
    }
}
