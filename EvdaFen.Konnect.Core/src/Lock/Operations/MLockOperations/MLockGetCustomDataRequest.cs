/*
 * Reads custom data either from the current door or through the hub controller, depending on the
 * requested data type.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockGetCustomDataRequest : MLockControllerRequest
    {
        public MLockGetCustomDataType MLockGetCustomDataType { get; set; }
        public bool Disconnect { get; set; }

        public MLockGetCustomDataRequest(int? lockId, int userId, string key, MLockGetCustomDataType mLockGetCustomDataType, bool disconnect = false) : base(LockOperation.MLockGetCustomData, lockId, userId, key)
        {
            // The response exists from construction onward, and Execute replaces it with a new one
            // on each run.
            Result = new MLockGetCustomDataResponse(this);
            MLockGetCustomDataType = mLockGetCustomDataType;
            Disconnect = disconnect;
        }

        public override bool Execute(Lock.Locks.Lock @lock)
        {
            Result = new MLockGetCustomDataResponse(this);
            var mLockDoor = @lock as MLockDoor;
            // CurrentDoor is handled by the door itself and does nothing when the lock is not an
            // MLockDoor; every other type goes to the controller, which may be the lock itself or
            // the door's controller.
            if (MLockGetCustomDataType == MLockGetCustomDataType.CurrentDoor)
            {
                mLockDoor?.Execute(this);
            }
            else
            {
                GetController(@lock)?.Execute(this);
            }

            return true;
        }
    }
}
