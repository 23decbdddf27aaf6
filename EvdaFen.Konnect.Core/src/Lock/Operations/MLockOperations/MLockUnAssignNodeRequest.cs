/*
 * Unassigns a node from a door, picked by serial number or by primary flag.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    /// <summary>
    /// Derives from LockOperationRequest directly, so it has no GetController and is handed only to
    /// the door.
    /// </summary>
    public class MLockUnAssignNodeRequest : LockOperationRequest
    {
        public string SerialNumber { get; }
        public bool Primary { get; }

        /// <summary>
        /// Picks by serial number; Primary stays false.
        /// </summary>
        public MLockUnAssignNodeRequest(int lockId,string serialNumber, int userId, string key) : base(LockOperation.MLockUnAssignNode, lockId, userId, key)
        {
            SerialNumber = serialNumber;
        }

        /// <summary>
        /// Picks by primary flag; SerialNumber stays null.
        /// </summary>
        public MLockUnAssignNodeRequest(int lockId, bool primary, int userId, string key) : base(LockOperation.MLockUnAssignNode, lockId, userId, key)
        {
            Primary = primary;
        }

        /// <summary>
        /// Any lock other than an MLockDoor is skipped, but true is still returned.
        /// </summary>
        public override bool Execute(Lock.Locks.Lock @lock)
        {
            Result = new MLockUnAssignNodeResult(this);
            if (@lock is MLockDoor mLockDoor)
            {
                mLockDoor.Execute(this);
            }
            return true;
        }
    }
}
