/*
 * Runs an MLock controller's configuration operations through a lock manager. Each public call
 * builds a request from an Id and the stored controller key. Execute, or GetConfig directly, first
 * runs Init, which scans for the controller by address and caches the fresh LockInfoMLock. SetMode
 * and SetLockerCount clear that cached readiness afterwards, so the next call scans again and sees
 * the controller's new state.
 */
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
using EvdaFen.Konnect.Core.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvdaFen.Konnect.Core.Services
{
    public class MLockConfigurationService
    {
        private static readonly string TAG = typeof(MLockConfigurationService).Name;

        private readonly LockManagerEventWrapper lockManager;
        private LockInfoMLock lockInfo;
        private readonly string controllerKey;
        private readonly ILog logger;
        /// <summary>
        /// Once true, Init skips scanning; it is cleared only after a mode or locker-count change.
        /// </summary>
        private bool isReady = false;

        public MLockConfigurationService(ILog logger, LockManagerEventWrapper lockManager, LockInfoMLock lockInfo, string controllerKey)
        {
            // Stores the wrapper returned by Create rather than the one passed in.
            this.lockManager = lockManager.Create();
            this.lockInfo = lockInfo;
            this.controllerKey = controllerKey;
            this.logger = logger;
        }

        private async Task<bool> Init()
        {
            if (!isReady)
            {
                // ensure the lock is available for operations
                var result = await lockManager.ScanForLockByAddress(lockInfo.DeviceInfo.Address, 10);
                // A null scan result leaves isReady false, so the next call scans again.
                if (result != null)
                {
                    // The scanned info replaces the constructor's, so Id and MLockMode come from
                    // the latest advertisement.
                    lockInfo = result as LockInfoMLock;
                    isReady = true;
                }
            }

            return isReady;
        }

        private async Task<Tuple<bool, string>> Execute(LockOperationRequest request)
        {
            if (!await Init())
            {
                // A failed scan yields false with no message, unlike the timeout case below.
                return new Tuple<bool, string>(false, null);
            }

            var result = await lockManager.ExecuteLockOperationAsync(request, 60);

            // A null result is reported as a timeout. Otherwise the completion flag and error
            // message pass through unchanged.
            return result != null ? new Tuple<bool, string>(result.OperationCompleted, result.ErrorMessage) : new Tuple<bool, string>(false, "LockOperation Timeout");
        }

        /// <summary>
        /// Reads the current lockInfo, which Init may have refreshed. Unknown modes allow 0
        /// lockers.
        /// </summary>
        public int MaxLockersForMode
        {
            get
            {
                switch (lockInfo.MLockMode)
                {
                    case MLockMode.Mode1:
                        return 32;

                    case MLockMode.Mode2:
                        return 16;

                    case MLockMode.Mode3:
                        return 48;

                    case MLockMode.Mode4:
                        return 128;

                    case MLockMode.Mode5:
                    case MLockMode.Mode6:
                        return 255;

                    default:
                        return 0;
                }
            }
        }

        public async Task<Tuple<bool, string>> SetLockerCount(int lockerCount)
        {
            // Checked before any scan, against the lockInfo already held, and only the upper bound
            // is enforced. For example, 20 in Mode2 is refused with a message quoting 16.
            if (lockerCount > MaxLockersForMode)
            {
                return new Tuple<bool, string>(false, $"Max value is {MaxLockersForMode} for Mode {(int)lockInfo.MLockMode}");
            }

            var request = new MLockSetLockerCountRequest(lockInfo.Id, 0, controllerKey, lockerCount);

            var result = await Execute(request);

            // Reset store result, otherwise Config will not load as it will have a result
            isReady = false;

            return result;
        }

        public async Task<Tuple<bool, string>> SetMode(MLockMode mode)
        {
            var request = new MLockSetModeRequest(lockInfo.Id, 0, controllerKey, mode);

            var result = await Execute(request);

            // Reset store result, otherwise Config will not load as it will have a result
            isReady = false;

            return result;
        }

        /// <summary>
        /// The int is cast to MLockMode without a range check.
        /// </summary>
        public async Task<Tuple<bool, string>> SetMode(int mode)
        {
            return await SetMode((MLockMode)mode);
        }

        public async Task<IEnumerable<MLockLockerConfiguration>> GetConfig()
        {
            if (!await Init())
            {
                return null;
            }

            var request = new MLockGetConfigurationRequest(lockInfo.Id, 0, controllerKey);
            // Returns null when the scan fails, the operation times out or does not complete, or
            // the result is not an MLockGetConfigurationResult.
            var result = await lockManager.ExecuteLockOperationAsync(request, 60) as MLockGetConfigurationResult;

            return result?.OperationCompleted == true ? result.Configuration : null;
        }

        public async Task<Tuple<bool, string>> AssignNode(int lockId, string serialNumber, bool primary)
        {
            // Addresses the node by the caller's lockId rather than by the controller's Id.
            var request = new MLockAssignNodeRequest(lockId, serialNumber, primary, 0, controllerKey);

            return await Execute(request);
        }

        public async Task<Tuple<bool, string>> UnAssignNode(int lockId, bool primary)
        {
            var request = new MLockUnAssignNodeRequest(lockId, primary, 0, controllerKey);

            return await Execute(request);
        }

        public async Task<Tuple<bool, string>> UnAssignNode(string serialNumber)
        {
            // This overload identifies the node by serial number and sends the controller's own
            // Id.
            var request = new MLockUnAssignNodeRequest(lockInfo.Id, serialNumber, 0, controllerKey);

            return await Execute(request);
        }

        public async Task<Tuple<bool, string>> PingNode(string serialNumber)
        {
            var request = new MLockPingNodeRequest(lockInfo.Id, serialNumber, 0, controllerKey);

            return await Execute(request);
        }
    }
}
