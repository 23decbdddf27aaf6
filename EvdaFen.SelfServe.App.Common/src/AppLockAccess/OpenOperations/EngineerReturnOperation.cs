/*
 * Builds the open operation for an engineer return, the counterpart of
 * EngineerUndoReturnOperation. For either free-door key type, Build copies the lock's custom data
 * with the state set to ContainsReturn, sets the secondary key to Read mode for one hour, then
 * deactivates the secondary key. Any other key type throws InvalidOperationException at build
 * time, not at construction.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Operations;
using System;

namespace EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations
{
    public class EngineerReturnOperation : DynamicOpenOperation
    {
        private readonly string _freeDoorKey;

        public int UserId { get; set; }
        public string FreeDoorKey => _freeDoorKey;
        public AppLockerKeyTypes KeyType { get; set; }

        protected override string Key => _freeDoorKey;

        public EngineerReturnOperation(string freeDoorKey, int userId, AppLockerKeyTypes keyType)
        {
            _freeDoorKey = freeDoorKey;
            UserId = userId;
            KeyType = keyType;
        }

        /// <summary>
        /// The builder argument is not used; the chain starts from a new builder keyed by lock id,
        /// user id and the free-door key.
        /// </summary>
        protected override CustomOperationBuilder Build(CustomOperationBuilder builder, LockInfo lockInfo)
        {
            if (KeyType != AppLockerKeyTypes.FieldCompanyFreeDoorKey &&
                KeyType != AppLockerKeyTypes.CarrierFreeDoorKey)
                throw new InvalidOperationException("Only KeyTypes: FieldCompanyFreeDoorKey and CarrierFreeDoorKey are supported for EngineerReturnOperation");

            // Lock state change
            var customData = new DynamicCustomData(lockInfo.CustomData)
            {
                DynamicState = DynamicLockerState.ContainsReturn
            };

            // build the operation
            return new CustomOperationBuilder(lockInfo.Id, UserId, Key)   // To OPEN you supply the permanent key
                .WithCustomData(customData)
                .WithKeyModification(ModifySecondaryKeyMode.Read, TimeSpan.FromHours(1))
                .WithDeActivateSecondaryKey();
        }
    }
}
