/*
 * Contract for driving locks. It covers scanning by duration or options, finding given lock ids,
 * running operations either fire-and-forget or awaited with a timeout, waiting for a closure, and
 * disconnecting.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock
{
    public interface ILockManager
    {
        bool IsValidLock(int lockId);

        void Disconnect();

        void Disconnect(int lockId, int? doorId, string reason);

        void StartScan(int scanDuration = 10);

        void StartScan(LockScanOptions lockScanOptions);

        void StopScan();

        Task<IEnumerable<LockInfo>> ScanForLocks(int[] lockIds, int scanDuration = 10);

        Task<LockInfo> ScanForLock(int lockId, int scanDuration = 10);

        void ExecuteLockOperation(LockOperationRequest lockOperationRequest);

        /// <summary>
        /// Overloads are chosen by request type: a LockOpenRequest selects this one and yields a
        /// LockOpenResult, while the other yields a LockOperationResult. Both default timeout to
        /// 60.
        /// </summary>
        Task<LockOpenResult> ExecuteLockOperationAsync(LockOpenRequest lockOpenRequest, int timeout = 60);

        Task<LockOperationResult> ExecuteLockOperationAsync(LockOperationRequest lockOperationRequest, int timeout = 60);

        Task<LockCloseResult> WaitForClosure(int timeout = 60);
    }
}
