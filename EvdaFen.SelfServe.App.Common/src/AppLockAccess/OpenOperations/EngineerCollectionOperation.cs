/*
 * Builds the lock request for an engineer collection under the engineer key and user id: the
 * locker's dynamic custom data is set to RandomCodeIssued, its secondary key is activated and an
 * open step is added. The constructor fixes the key type, and CreateRequest rejects any type other
 * than the two engineer kinds before building anything. The openStepFirst flag only moves the open
 * step to the front or the back of the builder chain. Supports limits the operation to dynamic
 * locks whose state has been set.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;
using System;
using System.Linq;

namespace EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations
{
    public class EngineerCollectionOperation : ILockOperation
    {
        private readonly string _engineerKey;
        private readonly bool _openStepFirst;

        public int UserId { get; }

        public string EngineerKey => _engineerKey;

        public AppLockerKeyTypes KeyType { get; }

        public LockOperationRequest CreateRequest(LockInfo lockInfo)
        {
            // Checked on each call rather than in the constructor, so an unsupported key type only
            // fails when a request is created.
            if (this.KeyType != AppLockerKeyTypes.EngineerKey && this.KeyType != AppLockerKeyTypes.EngineerTemporaryAccessKey)
            {
                throw new InvalidOperationException("Only KeyTypes: EngineerKey and EngineerTemporaryAccessKey are supported for EngineerCollectionOperation");
            }

            var customData = new DynamicCustomData(lockInfo.CustomData)
            {
                DynamicState = DynamicLockerState.RandomCodeIssued
            };

            var builder = new CustomOperationBuilder(lockInfo.Id, UserId, _engineerKey);

            if (_openStepFirst)
            {
                builder = builder.WithOpen()
                                 .WithCustomData(customData)
                                 .WithActivateSecondaryKey();
            }
            else
            {
                builder = builder.WithCustomData(customData)
                                 .WithActivateSecondaryKey()
                                 .WithOpen();
            }                 
            
            return builder.Build();
        }

        public virtual bool Supports(LockInfo lockInfo)
        {
            // A dynamic lock whose state is still the enum default counts as unsupported, as does
            // any lock without the Dynamic capability.
            if (lockInfo.LockCapabilities.Contains(LockCapabilities.Dynamic))
            {
                var customData = new DynamicCustomData(lockInfo.CustomData);
                return (customData.DynamicState != default(DynamicLockerState));
            }

            return false;
        }

        public EngineerCollectionOperation(string engineerKey, int userId, AppLockerKeyTypes keyType, bool openStepFirst)
        {
            _engineerKey = engineerKey;
            UserId = userId;
            KeyType = keyType;
            _openStepFirst = openStepFirst;
        }
    }
}
