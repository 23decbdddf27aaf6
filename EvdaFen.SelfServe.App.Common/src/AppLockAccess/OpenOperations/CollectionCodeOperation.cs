/*
 * Produces a custom lock operation keyed by the given hash that sets the locker's dynamic state to
 * RandomCodeIssued and activates its secondary key; OtaKey exposes the same hash.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations
{
    public class CollectionCodeOperation : DynamicOpenOperation
    {
        private readonly string _hash;

        public int UserId { get; set; }

        protected override string Key => _hash;

        public string OtaKey => _hash;

        public CollectionCodeOperation(string hash, int userId = 0)
        {
            _hash = hash;
            UserId = userId;
        }

        /// <summary>
        /// The builder argument is not extended; a new one is made from the lock id, UserId (0
        /// unless given) and the hash, and the lock's own custom data is copied before its state is
        /// overwritten.
        /// </summary>
        protected override CustomOperationBuilder Build(CustomOperationBuilder builder, LockInfo lockInfo)
        {
            var customData = new DynamicCustomData(lockInfo.CustomData)
            {
                DynamicState = DynamicLockerState.RandomCodeIssued
            };

            return new CustomOperationBuilder(lockInfo.Id, UserId, _hash)
                .WithCustomData(customData)
                .WithActivateSecondaryKey();
        }
    }
}
