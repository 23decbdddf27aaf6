using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.Konnect.Core.Lock.Events;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Firmware
{
    /// <summary>
    /// Puts firmware on locks one at a time through a lock manager: finds the lock, checks the
    /// image is of the lock's firmware type, runs the UpdateFirmwareRequest (reboot into the
    /// bootloader, then the row transfer) and reports start, progress, completion or failure.
    /// </summary>
    public class FirmwareUpdateManager : IFirmwareUpdateManager
    {
        private static readonly string TAG = typeof(FirmwareUpdateManager).Name;

        public delegate void OnStartHandler(object sender, LockToUpdate lockToUpdate);
        public delegate void OnCompletedHandler(object sender, SingleFirmwareUpdateResult result);
        public delegate void OnFailedHandler(object sender, SingleFirmwareUpdateResult result);
        public delegate void OnProgressHandler(object sender, LockToUpdate lockToUpdate, string message);

        public event OnStartHandler OnStart;
        public event OnCompletedHandler OnCompleted;
        public event OnFailedHandler OnFailed;
        public event OnProgressHandler OnProgress;

        private readonly ILog logger;
        private readonly LockManagerEventWrapper lockManager;
        private readonly int scanDuration;
        private readonly int updateTimeout;

        /// <summary>
        /// scanDuration is the seconds spent looking for each lock, updateTimeout the seconds one
        /// update may take.
        /// </summary>
        public FirmwareUpdateManager(ILog logger, LockManagerEventWrapper lockManager, int scanDuration = 10, int updateTimeout = 600)
        {
            this.logger = logger;
            this.lockManager = lockManager;
            this.scanDuration = scanDuration;
            this.updateTimeout = updateTimeout;
        }

        /// <summary>
        /// OnStart is raised before validation, so it fires even for null or incomplete input,
        /// followed by OnFailed. Every outcome is reported through the returned result.
        /// </summary>
        public async Task<SingleFirmwareUpdateResult> UpdateLockAsync(LockToUpdate lockToUpdate)
        {
            var result = new SingleFirmwareUpdateResult { LockToUpdate = lockToUpdate };
            OnStart?.Invoke(this, lockToUpdate);

            if (lockToUpdate == null || lockToUpdate.LockId <= 0 || string.IsNullOrWhiteSpace(lockToUpdate.Key) ||
                string.IsNullOrWhiteSpace(lockToUpdate.BootloaderKey) || lockToUpdate.Firmware == null || lockToUpdate.Firmware.Length == 0)
            {
                return Fail(result, FailedUpdateReason.MissingDetails, "Lock id, keys and firmware are required");
            }

            var lockInfo = await lockManager.ScanForLock(lockToUpdate.LockId, scanDuration);
            // A null scan result is reported as LockNotFound.
            if (lockInfo == null)
            {
                return Fail(result, FailedUpdateReason.LockNotFound, $"Lock {lockToUpdate.LockId} not found");
            }

            // A lock left in its bootloader advertises no firmware version, so its type cannot be
            // checked.
            if (!lockInfo.IsBootloaderMode && lockInfo.OTAFirmwareType != lockToUpdate.FirmwareType)
            {
                return Fail(result, FailedUpdateReason.IncorrectFirmwareType, $"Lock {lockToUpdate.LockId} takes {lockInfo.OTAFirmwareType} firmware, not {lockToUpdate.FirmwareType}");
            }

            // Status from other operations on the shared lock manager is filtered out.
            LockManagerEventWrapper.LockStatusHandler progress = (sender, e) =>
            {
                if (e.LockOperation == LockOperation.UpdateFirmware)
                {
                    OnProgress?.Invoke(this, lockToUpdate, e.Message);
                }
            };
            lockManager.OnLockStatus += progress;
            LockOperationResult operationResult;
            try
            {
                var request = new UpdateFirmwareRequest(lockToUpdate.LockId, lockToUpdate.UserId, lockToUpdate.Key, lockToUpdate.BootloaderKey, lockToUpdate.Firmware);
                operationResult = await lockManager.ExecuteLockOperationAsync(request, updateTimeout);
            }
            finally
            {
                // Removed in finally so an exception from the operation leaves no handler
                // forwarding later status. The exception still reaches the caller, without
                // OnFailed.
                lockManager.OnLockStatus -= progress;
            }

            // A null operation result is reported as a timeout.
            if (operationResult == null)
            {
                return Fail(result, FailedUpdateReason.Timeout, $"Firmware update of lock {lockToUpdate.LockId} timed out");
            }

            if (!operationResult.OperationCompleted)
            {
                // FailedRow is 0 when the result is not an UpdateFirmwareResult.
                result.FailedRow = (operationResult as UpdateFirmwareResult)?.FailedRow ?? 0;
                return Fail(result, FailedUpdateReason.Unknown, operationResult.ErrorMessage);
            }

            result.Success = true;
            logger?.Info(TAG, $"Firmware of lock {lockToUpdate.LockId} updated");
            OnCompleted?.Invoke(this, result);
            return result;
        }

        /// <summary>
        /// Updates the locks one after the other; a failure does not stop the others.
        /// </summary>
        public async Task<FirmwareUpdateResult> UpdateLocksAsync(IEnumerable<LockToUpdate> locksToUpdate)
        {
            // A null list yields an empty result. Locks run strictly one after another, in the
            // given order.
            var result = new FirmwareUpdateResult();
            foreach (var lockToUpdate in locksToUpdate ?? Enumerable.Empty<LockToUpdate>())
            {
                result.Results.Add(await UpdateLockAsync(lockToUpdate));
            }
            return result;
        }

        /// <summary>
        /// Marks the result failed, logs it and raises OnFailed. It returns the result so callers
        /// can return Fail(...) directly.
        /// </summary>
        private SingleFirmwareUpdateResult Fail(SingleFirmwareUpdateResult result, FailedUpdateReason reason, string message)
        {
            result.Success = false;
            result.FailedUpdateReason = reason;
            result.ErrorMessage = message;
            logger?.Error(TAG, message);
            OnFailed?.Invoke(this, result);
            return result;
        }
    }
}
