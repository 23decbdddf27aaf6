/*
 * Base for open operations on PIN locks with the Dynamic capability. A subclass supplies a key and
 * its own builder steps, and the base always appends an open step before building the custom
 * request.
 */
using System;
using System.Linq;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.AppLockAccess.Operations
{
    public abstract class DynamicOpenOperation : ILockOperation
    {
        public LockOperationRequest CreateRequest(LockInfo lockInfo)
        {
            CustomOperationBuilder builder = new CustomOperationBuilder(lockInfo.Id, 0, Key);

            // WithOpen is called after the subclass's Build, so every request built here includes
            // an open step.
            return Build(builder, lockInfo)
                .WithOpen(0, -1, null)
                .Build();
        }

        /// <summary>
        /// This is the same eligibility rule as DynamicConfigureOperation: both PinMethod and
        /// Dynamic, plus a nonzero dynamic state read from CustomData.
        /// </summary>
        public virtual bool Supports(LockInfo lockInfo)
        {
            if (!lockInfo.LockCapabilities.Contains(LockCapabilities.PinMethod) ||
                !lockInfo.LockCapabilities.Contains(LockCapabilities.Dynamic))
            {
                return false;
            }

            DynamicCustomData dynamicCustomData = new DynamicCustomData(lockInfo.CustomData);

            return dynamicCustomData.DynamicState != 0;
        }

        protected abstract string Key { get; }
        protected abstract CustomOperationBuilder Build(CustomOperationBuilder builder, LockInfo lockInfo);
    }
}
