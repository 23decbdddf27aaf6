/*
 * Decides whether a lock suits an operation by lock type, required capabilities and a masked
 * custom-data query. A null or empty type or capability list imposes no restriction, and every
 * listed capability must be present on the lock.
 */
using System.Linq;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;

namespace EvdaFen.Konnect.Core.Lock.Operations {
    public class LockOperationFilter {
        public LockCapabilities[] LockCapabilities { get; set; }
        public LockType[] LockTypes { get; set; }
        public CustomData Query { get; set; }

        public LockFilterResult IsLockPermitted(Locks.Lock @lock) {
            if (LockTypes != null && LockTypes.Any() && !LockTypes.Contains(@lock.LockInfo.LockType))
                return LockFilterResult.NotValid;

            if (LockCapabilities != null && LockCapabilities.Any() && !LockCapabilities.All(x => @lock.LockInfo.LockCapabilities.Contains(x)))
                return LockFilterResult.NotValid;

            if (Query != null) {
                if (!@lock.LockInfo.LockCapabilities.Contains(Locks.Capabilities.LockCapabilities.CustomData))
                    return LockFilterResult.NotValid;

                // An MLock whose controller hasn't retrieved custom data yet can't be judged, so
                // the answer is Unknown rather than NotValid.
                if (@lock is MLockDoor mlock && !mlock.MLockController.CustomDataRetrieved)
                    return LockFilterResult.Unknown;

                if (@lock.LockInfo.CustomData.Any()) {
                    var queryData = new System.Collections.BitArray(Query.GetData());
                    var queryMask = new System.Collections.BitArray(Query.GetMask());
                    var lockData = new System.Collections.BitArray(@lock.LockInfo.CustomData);

                    // Only bits present in both the lock data and the query data are compared, and
                    // only where the mask bit is set; e.g. an all-clear mask accepts any non-empty
                    // lock data.
                    var length = System.Math.Min(lockData.Length, queryData.Length);

                    for (var i = 0; i < length; i++) {
                        if (queryMask[i] && (queryData[i] != lockData[i]))
                            return LockFilterResult.NotValid;
                    }
                } else
                    return LockFilterResult.NotValid;
            }

            return LockFilterResult.Valid;
        }
    }
}
