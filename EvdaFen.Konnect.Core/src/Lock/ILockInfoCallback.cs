/*
 * Receiver that lock management calls back into as scans start and stop, as locks are found or
 * updated, and for opens, operations, closures, secondary lock status, per-step status, logs,
 * filtering and key failures.
 */
using System.Collections.Generic;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock
{
    public interface ILockInfoCallback
    {
        void OnStartScan();

        void OnStopScan();

        void OnLockFound(LockInfo lockInfo);

        void OnLockUpdated(LockInfo lockInfo);

        void OnLockOpenResult(LockOpenResult lockOpenResult);

        void OnLockOperationResult(LockOperationResult lockOperationResult);

        /// <summary>
        /// Takes a long lock id, while the log, filter and key-failure callbacks take int.
        /// </summary>
        void OnLockClosed(long lockId, string reason);

        void OnSecondaryLockStatus(SecondaryLockStatusResult secondaryLockStatusResult);

        void OnLockStatus(LockOperation lockOperation, LockStep lockStep, string message);

        void OnLogsRetrieved(int lockId, IEnumerable<LockLog> logs);

        void OnLockFiltered(int lockId);

        void OnLockKeyFailed(int lockId);
    }
}
