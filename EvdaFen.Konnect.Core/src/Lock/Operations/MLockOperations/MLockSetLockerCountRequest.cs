/*
 * Sets the number of lockers on the hub controller resolved from the target lock.
 */
using System;
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockSetLockerCountRequest : MLockControllerRequest
    {
        public int LockerCount { get; }

        public MLockSetLockerCountRequest(int lockId, int userId, string key,
            int lockerCount) : base(LockOperation.MLockSetLockerCount, lockId, userId, key)
        {
            // Negative counts are clamped, so -3 becomes 0 and 12 stays 12; there is no upper
            // bound here.
            LockerCount = Math.Max(0, lockerCount);
        }

        public override bool Execute(Lock.Locks.Lock @lock)
        {
            Result = new MLockSetLockerCountResponse(this);
            GetController(@lock)?.Execute(this);
            return true;
        }
    }
}
