/*
 * Builds a custom lock operation that undoes an engineer return. Build accepts only the
 * field-company and carrier free-door key types. It copies the lock's existing custom data with
 * the dynamic state set to AvailableForDynamic, then chains that with reactivating the secondary
 * key, signing the operation with the free-door key given to the constructor.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Operations;
using System;

namespace EvdaFen.SelfServe.App.Common.AppLockAccess.ConfigureOperations
{
    /// <summary>
    /// Undoes an engineer return by making the locker available for dynamic use again and
    /// reactivating the secondary key.
    /// </summary>
    public class EngineerUndoReturnOperation : DynamicConfigureOperation
    {
        private readonly string _freeDoorKey;

        public int UserId { get; set; }
        public string FreeDoorKey => _freeDoorKey;
        public AppLockerKeyTypes KeyType { get; set; }

        protected override string Key => _freeDoorKey;

        public EngineerUndoReturnOperation(string freeDoorKey, int userId, AppLockerKeyTypes keyType)
        {
            _freeDoorKey = freeDoorKey;
            UserId = userId;
            KeyType = keyType;
        }

        protected override CustomOperationBuilder Build(CustomOperationBuilder builder, LockInfo lockInfo)
        {
            // The key type is checked only here, not in the constructor, so an unsupported type is
            // stored without complaint and throws InvalidOperationException only when the
            // operation is built.
            if (KeyType != AppLockerKeyTypes.FieldCompanyFreeDoorKey &&
                KeyType != AppLockerKeyTypes.CarrierFreeDoorKey)
                throw new InvalidOperationException("Only KeyTypes: FieldCompanyFreeDoorKey and CarrierFreeDoorKey are supported for EngineerUndoReturnOperation");

            // Lock state change
            var customData = new DynamicCustomData(lockInfo.CustomData)
            {
                DynamicState = DynamicLockerState.AvailableForDynamic
            };

            // build the operation
            return new CustomOperationBuilder(lockInfo.Id, UserId, Key)   // To OPEN you supply the permanent key
                .WithCustomData(customData)
                .WithActivateSecondaryKey();
        }
    }
}
