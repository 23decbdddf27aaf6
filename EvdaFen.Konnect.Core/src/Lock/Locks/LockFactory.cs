/*
 * Turns a LockInfo into a working lock model by switching on its LockType. Every branch passes the
 * same logger, callback, device, adapter and event manager, so a model differs only in its class.
 */
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;
using System.Security.Cryptography;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    /// <summary>
    /// Maps each lock type to its model class; several firmware variants share EleLock2 or MLock.
    /// </summary>
    public static class LockFactory
    {
        /// <summary>
        /// Each model's constructor runs the Lock base constructor, which builds the Strategy from
        /// the device and LockType. Timeouts and retry counts are therefore set here, before
        /// Execute is called.
        /// </summary>
        public static Lock Create(ILog logger, ILockInfoCallback lockInfoCallback, LockInfo lockInfo, IDevice device, IBleAdapter bleAdapter, EventManager eventManager)
        {
            switch (lockInfo.LockType)
            {
                case LockType.Peacock:
                    return new PeacockLock(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager);
                case LockType.Elelock:
                    return new EleLock(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager);
                case LockType.Elelock1:
                    return new EleLock1(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager);
                // These stacked labels fall through to one return, so all six types get the same
                // class. Any per-type difference comes only through LockInfo.LockType, which the
                // base hands to Strategy.
                case LockType.Elelock2:
                case LockType.Elelock3:
                case LockType.Bruce:
                case LockType.Cam2AppLock:
                case LockType.Hulk:
                case LockType.Eleven:
                    return new EleLock2(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager);
                // A new mode needs its own label here; otherwise Create returns null for it.
                case LockType.MLockMode1:
                case LockType.MLockMode2:
                case LockType.MLockMode3:
                case LockType.MLockMode4:
                case LockType.MLockMode5:
                case LockType.MLockMode6:
                    return new MLock(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager);
            }
            // Unlisted types give null, so callers must check before use.
            return null;
        }
    }
}
