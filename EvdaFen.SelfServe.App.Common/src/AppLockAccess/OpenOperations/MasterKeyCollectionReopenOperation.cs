using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;
using System;
using System.Linq;

namespace EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations
{
    /// <summary>
    /// Reopens a collection door with the master key and puts the locker back into
    /// ContainsDelivery with secondary key 1 active.
    /// </summary>
    public class MasterKeyCollectionReopenOperation : ILockOperation
    {
        private readonly string _key;
        private readonly bool _openStepFirst;

        public int UserId { get; }

        public string Key => _key;

        public MasterKeyCollectionReopenOperation(string key, int userId, bool openStepFirst)
        {
            _key = key;
            UserId = userId;
            _openStepFirst = openStepFirst;
        }

        public LockOperationRequest CreateRequest(LockInfo lockInfo)
        {
            var customData = new EvdaFen.AppLockAccess.DynamicCustomData(lockInfo.CustomData)
            {
                DynamicState = DynamicLockerState.ContainsDelivery
            };

            var operation = new CustomOperationBuilder(lockInfo.Id, UserId, _key);   // To OPEN you supply the permanent key

            // The open step goes either before or after the state change and key activation; the
            // caller picks the order, and the same three steps run either way.
            if (_openStepFirst)
            {
                operation = operation.WithOpen()
                .WithCustomData(customData)
                .WithActivateSecondaryKey(SecondaryKeySlots.FreeDoorKey);
            }
            else
            {
                operation = operation
                .WithCustomData(customData)
                .WithActivateSecondaryKey(SecondaryKeySlots.FreeDoorKey)
                .WithOpen();
            }

            return operation.Build();
        }

        /// <summary>
        /// Virtual so subclasses can narrow which lock states qualify.
        /// </summary>
        public virtual bool Supports(LockInfo lockInfo)
        {
            if (lockInfo.LockCapabilities.Contains(LockCapabilities.CustomData))
            {
                var customData = new EvdaFen.AppLockAccess.DynamicCustomData(lockInfo.CustomData);
                // Doors that are not operational or that hold a return (ContainsReturn) are
                // excluded; every other state, Collected included, is supported.
                return customData.DynamicState != DynamicLockerState.NotOperational &&
                    customData.DynamicState != DynamicLockerState.ContainsReturn;
            }
            return false;
        }
    }
}
