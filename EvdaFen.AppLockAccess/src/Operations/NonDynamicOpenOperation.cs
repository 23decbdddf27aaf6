using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;
using System.Linq;

namespace EvdaFen.AppLockAccess.Operations
{
    /// <summary>
    /// Plain open using a fixed key, for locks with no changing-code mode.
    /// </summary>
    public class NonDynamicOpenOperation : ILockOperation
    {
        private readonly string _key;
        public NonDynamicOpenOperation(string key)
        {
            _key = key;
        }

        public LockOperationRequest CreateRequest(LockInfo lockInfo)
        {
            return new LockOpenRequest(lockInfo.Id, 0, 0, _key, -1, null);
        }

        public bool Supports(LockInfo lockInfo)
        {
            // A lock without PinMethod is always supported; a PIN lock is supported only while its
            // dynamic state is NotDynamic (static).
            if (lockInfo.LockCapabilities.Contains(LockCapabilities.PinMethod))
            {
                var customData = new DynamicCustomData(lockInfo.CustomData);

                return customData.DynamicState == Enums.DynamicLockerState.NotDynamic;
            }

            return true;
        }
    }
}
