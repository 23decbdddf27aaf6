/*
 * Reopens a locker with the free-door key through a plain open request, leaving custom data and
 * keys unchanged. Only locks that advertise the CustomData capability and whose dynamic state is
 * anything but Collected are supported.
 */
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;
using System.Linq;

namespace EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations
{
    public class EngineerReturnReopenOperation : ILockOperation
    {
        private readonly string _freeDoorKey;

        public int UserId { get; set; }

        public EngineerReturnReopenOperation(string freeDoorKey, int userId)
        {
            _freeDoorKey = freeDoorKey;
            UserId = userId;
        }

        public LockOperationRequest CreateRequest(LockInfo lockInfo)
        {
            var request = new LockOpenRequest(lockInfo.Id, 0, UserId, _freeDoorKey);

            return request;
        }

        public bool Supports(LockInfo lockInfo)
        {
            if (lockInfo.LockCapabilities.Contains(LockCapabilities.CustomData))
            {
                var customData = new EvdaFen.AppLockAccess.DynamicCustomData(lockInfo.CustomData);
                return customData.DynamicState != DynamicLockerState.Collected;
            }
            // A lock without the CustomData capability has no dynamic state to check, so it is
            // never supported.
            return false;
        }
    }
}
