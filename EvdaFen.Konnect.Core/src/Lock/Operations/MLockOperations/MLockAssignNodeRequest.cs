/*
 * Command asking an MLockDoor to assign a node by serial number with a primary flag. Execute
 * returns true for any lock; for other lock types Result is set but nothing runs, so
 * OperationCompleted stays false.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations {
    public class MLockAssignNodeRequest : LockOperationRequest {
        public string SerialNumber { get; }

        public bool Primary { get; }

        public MLockAssignNodeRequest(int lockId, string serialNumber, bool primary, int userId, string key) : base(LockOperation.MLockAssignNode, lockId, userId, key) {
            SerialNumber = serialNumber;
            Primary = primary;
        }

        public override bool Execute(Locks.Lock @lock) {
            Result = new MLockAssignNodeResult(this);

            if (@lock is MLockDoor door) {
                door.Execute(this);
            }

            return true;
        }
    }
}
