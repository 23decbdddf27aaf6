/*
 * Event-based counterpart to ILockInfoCallback. It offers a subset of ILockManager's scan and
 * operation calls, plus one event per notification, with delegate types nested in
 * LockManagerEventWrapper.
 */
using System.Threading.Tasks;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock
{
    public interface ILockManagerEventWrapper
    {
        event LockManagerEventWrapper.ScanStartHandler OnStartScan;
        /// <summary>
        /// As in ILockManager, the overload is picked by request type and the timeout defaults to
        /// 60. A LockOpenRequest resolves to the LockOpenResult overload.
        /// </summary>
        Task<LockOperationResult> ExecuteLockOperationAsync(LockOperationRequest operation, int timeout = 60);
        Task<LockOpenResult> ExecuteLockOperationAsync(LockOpenRequest operation, int timeout = 60);
        void ExecuteLockOperation(LockOperationRequest operation);
        event LockManagerEventWrapper.ScanStopHandler OnStopScan;
        event LockManagerEventWrapper.LockFoundHandler OnLockFound;
        /// <summary>
        /// The only event here without a matching ILockInfoCallback method; the other twelve events
        /// each pair with one callback.
        /// </summary>
        event LockManagerEventWrapper.BleStateChangedHandler OnBleStateChanged;
        event LockManagerEventWrapper.LockClosedHandler OnLockClosed;
        event LockManagerEventWrapper.LockFilteredHandler OnLockFiltered;
        event LockManagerEventWrapper.LockKeyFailedHandler OnLockKeyFailed;
        event LockManagerEventWrapper.LockOpenHandler OnLockOpened;
        event LockManagerEventWrapper.LockOperationHanler OnLockOperation;
        event LockManagerEventWrapper.LockStatusHandler OnLockStatus;
        event LockManagerEventWrapper.LockUpdatedHandler OnLockUpdated;
        event LockManagerEventWrapper.LockLogsRetrievedHandler OnLockLogs;
        event LockManagerEventWrapper.SecondaryLockStatusHandler OnSecondaryLockStatus;
        void StopScan();
        void StartScan(int scanDuration = 10);
        void StartScan(LockScanOptions lockScanOptions);
    }
}
