/*
 * Base for non-opening operations on PIN locks that have the Dynamic capability. A subclass
 * supplies a key and adds its steps to a builder. The base builds the custom request and rejects
 * it if any of its steps is an open request.
 */
using System;
using System.Linq;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.AppLockAccess.Operations
{
    /// <summary>
    /// Specialized operation for configuring App Locks.
    /// The built operation must not contain an open request.
    /// </summary>
    public abstract class DynamicConfigureOperation : ILockOperation
    {
        public LockOperationRequest CreateRequest(LockInfo lockInfo)
        {
            // The builder is seeded with the lock id, 0 and the subclass Key, so subclasses only
            // add steps.
            CustomOperationBuilder builder = new CustomOperationBuilder(lockInfo.Id, 0, Key);

            CustomOperationRequest cor = Build(builder, lockInfo)
                .Build();

            // This check runs after building. A subclass that adds an open step fails here with an
            // ArgumentException, and no request is returned.
            if (cor.LockOperations.Any(x => x is LockOpenRequest))
            {
                throw new ArgumentException("No LockOpenRequests expected during DynamicConfigureOperation"); 
            }

            return cor;
        }

        /// <summary>
        /// A lock must have both PinMethod and Dynamic. If either is missing, the method returns
        /// false before CustomData is parsed.
        /// </summary>
        public virtual bool Supports(LockInfo lockInfo)
        {
            if (!lockInfo.LockCapabilities.Contains(LockCapabilities.PinMethod) ||
                !lockInfo.LockCapabilities.Contains(LockCapabilities.Dynamic))
            {
                return false;
            }

            DynamicCustomData dynamicCustomData = new DynamicCustomData(lockInfo.CustomData);

            // Any nonzero dynamic state counts as supported.
            return dynamicCustomData.DynamicState != 0;
        }

        protected abstract string Key { get; }

        protected abstract CustomOperationBuilder Build(CustomOperationBuilder builder, LockInfo lockInfo);
    }
}
