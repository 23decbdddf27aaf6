/*
 * Finds BLE locks and runs open and other operations against them. Every outcome is passed to an
 * injected ILockInfoCallback. Scans start through the BLE adapter, which reports devices back to
 * OnDeviceFound, and each usable device becomes a lock object stored by id; multi-door controllers
 * are split into their doors. A request that names no lock walks the found locks in a fixed order
 * through currentLockIndex, moving on when a filter rejects a lock or sign-in fails. Results
 * return through the callback methods, which either try the next lock or forward the result and
 * complete any task pending from the async variants. The current request, index and completion
 * sources describe a single operation, and each new request resets them.
 */
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Extensions;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace EvdaFen.Konnect.Core.Lock
{
    /// <summary>
    /// Implements the scanning and lock callbacks itself and passes itself to LockFactory as
    /// `this`, so lock objects report back here before anything reaches lockInfoCallback.
    /// </summary>
    public class LockManager : IScanningCallback, ILockInfoCallback, ILockManager
    {
        private static readonly string TAG = typeof(LockManager).Name;

        private ILog logger;
        private ILockInfoCallback lockInfoCallback;
        private IDevice device;
        private IBleAdapter bleAdapter;
        private EventManager eventManager;
        private LockScanOptions lockScanOptions;

        /// <summary>
        /// Keyed by lock id; MLock doors are stored under their LockInfoMLock.Id. TryAdd keeps the
        /// first entry when an id repeats.
        /// </summary>
        private ConcurrentDictionary<int, Lock.Locks.Lock> locks = new ConcurrentDictionary<int, Lock.Locks.Lock>();
        /// <summary>
        /// Builds a new ordered snapshot on every access: MLock entries first, then ascending id.
        /// With an MLock with id 7 and plain locks 3 and 5, the order is 7, 3, 5. currentLockIndex
        /// indexes into this order, so the order shifts if the dictionary changes mid-walk.
        /// </summary>
        private Lock.Locks.Lock[] Locks => locks.Values
                                        .OrderBy(x => x.LockInfo.IsMLock ? 0 : 1)
                                        .ThenBy(x => x.LockInfo.Id)
                                        .ToArray();
        /// <summary>
        /// Holds controllers with at least one door that passed the id filter; cleared on every new
        /// scan.
        /// </summary>
        private List<MLock> MLockControllers = new List<MLock>();

        private LockOperationRequest currentLockOperationRequest;
        /// <summary>
        /// Null while a request names its lock; otherwise the position in Locks currently being
        /// tried.
        /// </summary>
        private int? currentLockIndex = null;
        
        private readonly LockManagerFeature lockManagerFeatures;

        /// <summary>
        /// Serialises OnDeviceFound, because CreateLock checks for an existing address and then
        /// adds; two concurrent reports of one device could otherwise both create a lock.
        /// </summary>
        private readonly object createAppLock_Lock = new object();

        /// <summary>
        /// Set by the async entry points and WaitForClosure, and completed from OnLockOpenResult,
        /// OnLockOperationResult and OnLockClosed.
        /// </summary>
        private TaskCompletionSource<LockOpenResult> lockOpenTaskCompletingSource;
        private TaskCompletionSource<LockCloseResult> lockClosedTaskCompletingSource;
        private TaskCompletionSource<LockOperationResult> lockOperationTaskCompletingSource;

        public LockManager(ILog logger, ILockInfoCallback lockInfoCallback, IDevice device, IBleAdapter bleAdapter, EventManager eventManager = null, LockManagerFeature lockManagerFeatures = LockManagerFeature.Unspecified)
        {
            this.logger = logger;
            this.lockInfoCallback = lockInfoCallback;
            this.device = device;
            this.bleAdapter = bleAdapter;
            this.eventManager = eventManager;
            this.lockManagerFeatures = lockManagerFeatures;
        }

        public LockManagerEventWrapper CreateLockManagerEventWrapper()
        {
            // The wrapper gets a new adapter from bleAdapter.Create() rather than this manager's
            // adapter.
            return new LockManagerEventWrapper(logger, device, bleAdapter.Create(), eventManager);
        }

        public bool IsValidLock(int lockId)
        {
            // Searches by LockInfo.Id across values rather than by dictionary key.
            var @lock = locks.Values.FirstOrDefault(x => x.LockInfo.Id == lockId);
            return @lock != null && @lock.HasBleDevice();
        }

        public void Disconnect()
        {
            // Where is lazy; ToList below evaluates it once before each lock is disconnected.
            var locksConnected = locks.Values?.Where(@lock => @lock?.IsConnected() ?? false);
            if (locksConnected != null && locksConnected.Any())
            {
                logger.Debug(TAG, "Disconnecting all locks");
                locksConnected.ToList().ForEach(@lock => @lock.Disconnect());
            }
        }

        public void Disconnect(int lockId, int? doorId, string reason)
        {
            var @lock = locks.Values.FirstOrDefault(x => x.LockInfo.Id == lockId);
            if (@lock != null)
            {
                @lock?.Disconnect();
                // A door-locked event is recorded only when the lock was found.
                eventManager?.AddDoorLockedEvent(lockId, doorId, reason);
            }
        }

        public void StartScan(int scanDuration = 10)
        {
            LockScanOptions lockScanOptions = new LockScanOptions
            {
                ScanDuration = scanDuration,
            };
            StartScan(lockScanOptions);
        }

        public void StartScan(LockScanOptions lockScanOptions)
        {
            // Stored first, because OnDeviceFound reads the id filter and the bootloader flag from
            // these options.
            this.lockScanOptions = lockScanOptions;
            // Connected locks are disconnected before the collections are cleared, so no open
            // connection is left without its lock object.
            Disconnect();
            MLockControllers.Clear();
            locks.Clear();
            // Runs in the background, so StartScan returns before scanning begins; the adapter
            // first waits for BLE using the value 5.
            Task.Run(async () =>
            {
                await bleAdapter.WaitForBle(5);
                bleAdapter.StartScan(lockScanOptions.CreateScanOptions(), this);
            });
        }

        public void StopScan()
        {
            if (bleAdapter.IsScanning)
            {
                bleAdapter.StopScan(StopScanReason.User);
            }
        }

        public async Task<IEnumerable<LockInfo>> ScanForLocks(int[] lockIds, int scanDuration = 10)
        {
            if (lockIds == null || lockIds.Length == 0)
            {
                logger.Warn(TAG, "ScanForLocks: No locks specified");
                return null;
            }
            // Ids must be positive; OnDeviceFound drops devices whose id is 0.
            if (lockIds.Any(x => x <= 0))
            {
                logger.Warn(TAG, "ScanForLocks: Invalid lockid(s) specified");
                return null;
            }

            List<LockInfo> results = new List<LockInfo>();
            
            StartScan(new LockScanOptions
            {
                ScanDuration = scanDuration,
                LockIds = lockIds,
            });
            return await Task.Run(() =>
            {
                // Polls until every requested id is a dictionary key, for at most scanDuration + 1
                // seconds (10 gives 11 s). On timeout the list stays empty rather than null; on
                // success it holds every stored lock.
                if (SpinWait.SpinUntil(() => lockIds.All(lockId => locks.ContainsKey(lockId)), TimeSpan.FromSeconds(scanDuration + 1)))
                {
                    logger.Debug(TAG, "LockId(s) found: " + string.Join(", ", lockIds));
                    results.AddRange(locks.Select(x => x.Value.LockInfo));
                }
                // The scan is stopped whether or not all ids were found.
                StopScan();
                return results;
            });
        }

        public async Task<LockInfo> ScanForLock(int lockId, int scanDuration = 10)
        {
            // Null when ScanForLocks rejects the id; otherwise the matching lock or null.
            return (await ScanForLocks(new[] { lockId }, scanDuration))?.FirstOrDefault(x => x.Id == lockId);
        }

        public async Task<LockInfo> ScanForLockByAddress(string address, int scanDuration = 10)
        {
            LockInfo result = null;
            // Waits for BLE for scanDuration - 2 (10 gives 8) before starting the scan, which
            // waits again inside StartScan.
            await bleAdapter.WaitForBle(scanDuration - 2);
            StartScan(new LockScanOptions
            {
                ScanDuration = scanDuration,
                Address = address,
            });
            return await Task.Run(() =>
            {
                // Succeeds as soon as any lock is stored and returns the first one in dictionary
                // order.
                if (SpinWait.SpinUntil(() => locks.Count() != 0, TimeSpan.FromSeconds(scanDuration + 1)))
                {
                    result = locks.First().Value.LockInfo;
                }
                StopScan();
                return result;
            });
        }

        public void OnDeviceFound(DeviceInfo deviceInfo)
        {
            // Beacons are ignored, and ids of 0 or unknown types are dropped before the lock is
            // taken.
            if (deviceInfo.IsBeacon()) return;

            var lockInfo = new LockInfo(deviceInfo);
            if (lockInfo.Id == 0 || lockInfo.LockType == LockType.Unknown) return;
            
            lock (createAppLock_Lock)
            {
                // Relies on StartScan having set lockScanOptions before devices arrive.
                if (lockInfo.IsBootloaderMode && lockScanOptions.IgnoreLocksInBootloaderMode)
                {
                    logger.Debug(TAG, "Ignoring lock " + deviceInfo.Address + " which is in bootloader mode");
                    return;
                }
                
                CreateLock(lockInfo);
            }
        }
 
        private bool FilterLock(int lockId)
        {
            // True means exclude, and only when a non-empty id list lacks the id. A null or empty
            // list accepts every lock. With LockIds {4, 9}, id 4 is kept and id 5 is filtered out.
            return lockScanOptions.LockIds != null && lockScanOptions.LockIds.Any() && !lockScanOptions.LockIds.Contains(lockId);
        }

        private void CreateLock(LockInfo lockInfo)
        {
            // Devices are de-duplicated by BLE address, not id. A repeated advertisement only
            // refreshes info when the lock is an EleLock2; for other types it is ignored.
            var @lock = locks.Values.FirstOrDefault(x => x.LockInfo.DeviceInfo.Address == lockInfo.DeviceInfo.Address);
            if (@lock == null)
            {
                @lock = LockFactory.Create(logger, this, lockInfo, device, bleAdapter, eventManager);
                if (@lock != null)
                {
                    if (@lock is MLock)
                    {
                        var mlock = @lock as MLock;
                        var found = false;
                        // Each door is filtered on its own. The controller is recorded only if at
                        // least one door was kept.
                        foreach (var mlockDoor in mlock.MLockDoors.Where(x => !FilterLock(x.LockInfo.Id)))
                        {
                            locks.TryAdd(mlockDoor.LockInfoMLock.Id, mlockDoor);
                            OnLockFound(mlockDoor.LockInfo);
                            found = true;
                        }
                        if (found)
                        {
                            MLockControllers.Add(mlock);
                        }
                    }
                    else if (!FilterLock(@lock.LockInfo.Id))
                    {
                        locks.TryAdd(@lock.LockInfo.Id, @lock);
                        OnLockFound(lockInfo);
                    }
                }
                else
                {
                    // Reached when the factory returns null for this lock info.
                    logger.Error(TAG, "Unknown locktype for " + lockInfo.DeviceInfo.Address);
                }
            }
            else if (@lock is EleLock2)
            {
                (@lock as EleLock2).UpdateLockInfo(lockInfo);
                OnLockUpdated(lockInfo);
            }
        }

        [Obsolete("Please use 'ExecuteLockOperation' instead")]
        public void OpenLock(LockOpenRequest lockOpenRequest)
        {
            ExecuteLockOperation(lockOpenRequest);
        }
        /// <summary>
        /// With isAsyncOperation true, the completion source just created by the async caller is
        /// kept. The sync path clears both so a result cannot complete a stale task. The closure
        /// source is always cleared, so WaitForClosure must be called after this.
        /// </summary>
        private void ExecuteLockOperation(LockOperationRequest lockOperationRequest, bool isAsyncOperation)
        {
            lockClosedTaskCompletingSource = null;
            if (!isAsyncOperation)
            {
                lockOpenTaskCompletingSource = null;
                lockOperationTaskCompletingSource = null;
            }
            currentLockIndex = null;
            currentLockOperationRequest = lockOperationRequest;
            StopScan();
            // Disconnecting is the default; only a CustomOperationRequest with Disconnect false
            // keeps existing connections.
            if ((lockOperationRequest as CustomOperationRequest)?.Disconnect ?? true)
            {
                Disconnect();
            }
            Execute(lockOperationRequest);
        }

        public void ExecuteLockOperation(LockOperationRequest lockOperationRequest)
        {
            ExecuteLockOperation(lockOperationRequest, false);
        }

        /// <summary>
        /// Sends the request to one lock. With no LockId, it takes Locks[currentLockIndex] and
        /// writes that id into the request, so every later call for this request, including retries
        /// from callbacks, takes the walking branch.
        /// </summary>
        private void Execute(LockOperationRequest lockOperationRequest)
        {
            var lockOpenRequest = lockOperationRequest as LockOpenRequest;

            if (!lockOperationRequest.LockId.HasValue || currentLockIndex != null)
            {
                if (currentLockIndex != null)
                {
                    // An index past the end means every candidate was tried; with 3 locks, index 3
                    // ends the walk with a failure result and a full disconnect.
                    if (currentLockIndex.Value >= locks.Count)
                    {
                        var errorMessage = "Failed to open any locks with provided filter and key";
                        logger.Error(TAG, errorMessage);
                        if (lockOpenRequest != null)
                        {
                            // LockId is cleared before the error result is built, so the error
                            // carries no lock id.
                            lockOpenRequest.LockId = null;
                            OnLockOpenResult(LockOpenResult.Error(lockOpenRequest, errorMessage));
                        }
                        else
                        {
                            // Falls back to a CustomOperationResult when the request carries no
                            // Result.
                            var lockOperationResult = lockOperationRequest.Result ?? new CustomOperationResult(lockOperationRequest);
                            lockOperationResult?.Failed(errorMessage);
                            OnLockOperationResult(lockOperationResult);
                        }
                        Disconnect();
                        return;
                    }
                }
                else
                {
                    // With no locks found it returns without any result, so an async caller only
                    // finishes through its timeout.
                    if (locks.Count() == 0) return;
                    currentLockIndex = 0;
                }

                lockOperationRequest.LockId = Locks[currentLockIndex.Value].LockInfo.Id;
            }
            if (eventManager != null)
            {
                eventManager.SetUserId(lockOperationRequest.UserId);
            }

            var @lock = locks.Values.FirstOrDefault(x => x.LockInfo.Id == lockOperationRequest.LockId);
            if (@lock != null && @lock.HasBleDevice())
            {
                var mLockDoor = @lock as MLockDoor;
                // Only while walking: an MLock door first needs its controller's custom data. The
                // response comes back through OnLockOperationResult, which re-runs Execute after
                // 250 ms at the same index.
                if (currentLockIndex != null && mLockDoor != null)
                {
                    if (!mLockDoor.MLockController.CustomDataRetrieved)
                    {
                        mLockDoor.MLockController.GetCustomDataForCurrentKey(lockOperationRequest.UserId, lockOperationRequest.Key);
                        // Wait for Custom Data Check Result here
                        return;
                    }
                    else if (mLockDoor.CurrentKeyValid != true)
                    {
                        // CurrentKeyValid being null counts as invalid, so the door is skipped.
                        logger.Debug(TAG, $"Key not valid for MLockDoor {mLockDoor.LockInfoMLock.Id} ({mLockDoor.LockInfoMLock.DoorIndex})");
                        OnLockKeyFailed(mLockDoor.LockInfoMLock.Id);
                        currentLockIndex = currentLockIndex == null ? (int?)null : currentLockIndex + 1;
                        // Each skipped lock adds one recursive call before an operation or the
                        // end-of-list failure.
                        Execute(currentLockOperationRequest);
                        return;
                    }
                }

                if (lockOperationRequest.LockOperationFilter != null)
                {
                    // Only NotValid and Unknown stop here; any other filter result falls through
                    // to execution.
                    switch (lockOperationRequest.LockOperationFilter.IsLockPermitted(@lock))
                    {
                        case LockFilterResult.NotValid:
                            OnLockFiltered(currentLockOperationRequest.LockId.Value);
                            currentLockIndex = currentLockIndex == null ? (int?)null : currentLockIndex + 1;
                            Execute(currentLockOperationRequest);
                            return;
                        case LockFilterResult.Unknown:
                            //Don't skip MLockDoors, could be that a child MLockDoor was not yet resolved as an MLockController
                            if (mLockDoor == null)
                            {
                                currentLockIndex = currentLockIndex == null ? (int?)null : currentLockIndex + 1;
                                Execute(currentLockOperationRequest);
                            }
                            return;
                    }
                }

                // Battery events are queued before the operation runs, and only for open requests.
                LogBatteryLevels(lockOpenRequest, @lock);
                // The outcome arrives later through the callback methods, not as a return value.
                lockOperationRequest.Execute(@lock);
            }
            else
            {
                // "No BLE Device" when the lock exists without a device; "Unknown Lock" when no
                // lock has that id.
                var message = @lock?.HasBleDevice() == false ? "No BLE Device" : "Unknown Lock";
                logger.Error(TAG, message);
                if (lockOpenRequest != null)
                {
                    OnLockOpenResult(LockOpenResult.Error(lockOpenRequest, message));
                }
                else
                {
                    var lockOperationResult = lockOperationRequest.Result ?? (lockOperationRequest is CustomOperationRequest ? new CustomOperationResult(lockOperationRequest) : null);
                    lockOperationResult?.Failed(message);
                    OnLockOperationResult(lockOperationResult);
                }
            }
        }

        public Task<LockOpenResult> ExecuteLockOperationAsync(LockOpenRequest lockOpenRequest, int timeout = 60)
        {
            lockOperationTaskCompletingSource = null;
            lockOpenTaskCompletingSource = new TaskCompletionSource<LockOpenResult>();
            ExecuteLockOperation(lockOpenRequest, true);
            // On timeout the task ends with a null result and the current lock is disconnected
            // with reason "Timeout". When no LockId is set, all locks are disconnected instead.
            return lockOpenTaskCompletingSource.TimeoutAfter(TimeSpan.FromSeconds(timeout), () =>
            {
                // Runs only if the open result has not arrived in time.
                DisconnectAfterTimeout(timeout, "open");
                return null;
            });
        }

        public Task<LockOperationResult> ExecuteLockOperationAsync(LockOperationRequest lockOperationRequest, int timeout = 60)
        {
            lockOpenTaskCompletingSource = null;
            lockOperationTaskCompletingSource = new TaskCompletionSource<LockOperationResult>();
            ExecuteLockOperation(lockOperationRequest, true);
            // As in the open variant, a missing LockId is tolerated here: all locks are
            // disconnected instead.
            return lockOperationTaskCompletingSource.TimeoutAfter(TimeSpan.FromSeconds(timeout), () =>
            {
                DisconnectAfterTimeout(timeout, "complete operation");
                return null;
            });
        }

        /// <summary>
        /// Disconnects the current request's lock with reason "Timeout", or every lock when the
        /// request names none.
        /// </summary>
        private void DisconnectAfterTimeout(int timeout, string waitingTo)
        {
            // The id is read null-safely because the request may be null or may name no lock.
            var lockId = currentLockOperationRequest?.LockId;
            logger.Debug(TAG, $"Timeout after {timeout}s waiting for lock {lockId} to {waitingTo}.");
            if (lockId.HasValue)
            {
                Disconnect(lockId.Value, null, "Timeout");
            }
            else
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Requires the current request to carry a LockId, since the timeout handler reads
        /// LockId.Value.
        /// </summary>
        public Task<LockCloseResult> WaitForClosure(int timeout = 60)
        {
            lockClosedTaskCompletingSource = new TaskCompletionSource<LockCloseResult>();
            return lockClosedTaskCompletingSource.TimeoutAfter(TimeSpan.FromSeconds(timeout), () =>
            {
                // Reads the id when the timeout fires, so it is whichever lock the request names
                // at that moment.
                int lockId = currentLockOperationRequest.LockId.Value;
                logger.Debug(TAG, $"Timeout after {timeout}s waiting for lock {lockId} to close.");
                Disconnect(lockId, null, "Timeout");
                return null;
            });
        }

        #region IScanningCallback Methods

        public void OnStart()
        {
            // Scan start and stop from the adapter are forwarded to the outer callback.
            OnStartScan();
        }

        public void OnStop(StopScanReason stopScanReason)
        {
            OnStopScan();
        }

        #endregion
        
        /// <summary>
        /// For an open request with events enabled, it queues a status event for each other lock
        /// whose under-load or off-load battery percentage is at or below the request's threshold.
        /// Only the first queued event gets true as its last argument. With threshold 20, a lock at
        /// 35 and 18 is queued.
        /// </summary>
        private void LogBatteryLevels(LockOpenRequest lockOpenRequest, Lock.Locks.Lock currentLock)
        {
            if (lockOpenRequest == null || eventManager == null) return;

            var it = 0;
            foreach (var lockInfo in locks.Values.Select(x => x.LockInfo).Where(x => x.Id != currentLock.LockInfo.Id && BatteryLevelThresholdPassed(x.BatteryUnderLoad, x.BatteryOffLoad)))
            {
                eventManager.AddPendingLockStatusEvent(lockInfo.Id, lockInfo.BatteryLevels, lockInfo.FirmwareVersion.ToString(), lockInfo.DeviceInfo.Rssi, it == 0);
                ++it;
            }

            bool BatteryLevelThresholdPassed(BatteryLevel batteryLevel1, BatteryLevel batteryLevel2)
            {
                // A lock missing either reading is never reported.
                if (batteryLevel1 == null || batteryLevel2 == null) return false;
                return batteryLevel1.Percentage <= lockOpenRequest.BatteryLevelEventThreshold || batteryLevel2.Percentage <= lockOpenRequest.BatteryLevelEventThreshold;
            }
        }
        
        public void OnStartScan()
        {
            lockInfoCallback.OnStartScan();
        }

        public void OnStopScan()
        {
            lockInfoCallback.OnStopScan();
        }

        public void OnLockFound(LockInfo lockInfo)
        {
            lockInfoCallback.OnLockFound(lockInfo);
        }

        public void OnLockUpdated(LockInfo lockInfo)
        {
            lockInfoCallback.OnLockUpdated(lockInfo);
        }

        public void OnLockOpenResult(LockOpenResult lockOpenResult)
        {
            // A failed open may instead move on to the next lock; then nothing is reported and any
            // pending task stays open.
            if (TryNextLock(lockOpenResult))
            {
                return;
            }

            lockInfoCallback.OnLockOpenResult(lockOpenResult);
            lockOpenTaskCompletingSource?.SetResult(lockOpenResult);
        }
        
        public void OnLockOperationResult(LockOperationResult lockOperationResult)
        {
            // While walking, a completed custom-data response is not forwarded. It resumes Execute
            // after 250 ms at the current index, which now sees the retrieved data.
            if (lockOperationResult is MLockGetCustomDataResponse && lockOperationResult.OperationCompleted && currentLockIndex.HasValue)
            {
                Common.Task.ScheduleTask(() => {
                    Execute(currentLockOperationRequest);
                }, 250);
                return;
            }

            if(TryNextLock(lockOperationResult))
            {
                return;
            }

            lockInfoCallback.OnLockOperationResult(lockOperationResult);
            lockOperationTaskCompletingSource?.SetResult(lockOperationResult);
        }

        /// <summary>
        /// Returns true only while walking and only for a failed result whose error reads "Sign in
        /// failed", in any case. Any other failure ends the walk and is reported to the caller.
        /// </summary>
        private bool TryNextLock(LockOperationResult lockOperationResult)
        {
            if (currentLockIndex != null && lockOperationResult.OperationCompleted == false)
            {
                if ((lockOperationResult.ErrorMessage ?? string.Empty).Equals("Sign in failed", StringComparison.InvariantCultureIgnoreCase))
                {
                    var lockId = Locks[currentLockIndex.Value].LockInfo.Id;
                    OnLockKeyFailed(lockId);

                    var mlock = locks.Values.FirstOrDefault(x => x.LockInfo.Id == lockId) as MLockDoor;
                    // When the controller's custom data is not yet retrieved, every door of that
                    // controller is skipped in one go. Door ids span min to max; scanning forward,
                    // each lock in that range is reported as a key failure and the index stops at
                    // the highest door. With doors 11, 12 and 13 at indexes 0 to 2, the index
                    // becomes 2, then 3 below.
                    if (mlock != null && !mlock.MLockController.CustomDataRetrieved)
                    {
                        var customDataMIdStart = (mlock.MLockController.MLockDoors.OrderBy(x => x.LockInfo.Id)).First().LockInfo.Id;
                        var customDataMIdEnd = (mlock.MLockController.MLockDoors.OrderBy(x => x.LockInfo.Id)).Last().LockInfo.Id;
                        for (var i = currentLockIndex.Value; i < locks.Count; i++)
                        {
                            lockId = Locks[i].LockInfo.Id;
                            if (lockId >= customDataMIdStart && lockId <= customDataMIdEnd)
                            {
                                OnLockKeyFailed(lockId);
                            }
                            if (lockId == customDataMIdEnd)
                            {
                                currentLockIndex = i;
                                break;
                            }
                        }
                    }
                    currentLockIndex = currentLockIndex == null ? (int?)null : currentLockIndex + 1;

                    // The next attempt runs after 250 ms as a scheduled task rather than inside
                    // this callback.
                    Common.Task.ScheduleTask(() => {
                        Execute(currentLockOperationRequest);
                    }, 250);

                    return true;
                }
            }
            return false;
        }

        public void OnLockClosed(long lockId, string reason)
        {
            lockInfoCallback.OnLockClosed(lockId, reason);
            // Only the first closure completes a pending wait; later closures still reach the
            // outer callback.
            if (lockClosedTaskCompletingSource != null && !lockClosedTaskCompletingSource.Task.IsCompleted)
            {
                LockCloseResult lockCloseResult = new LockCloseResult
                {
                    LockId = lockId,
                    Reason = reason,
                };
                lockClosedTaskCompletingSource?.SetResult(lockCloseResult);
            }
        }

        public void OnSecondaryLockStatus(SecondaryLockStatusResult secondaryLockStatusResult)
        {
            lockInfoCallback.OnSecondaryLockStatus(secondaryLockStatusResult);
        }

        public void OnLockStatus(LockOperation lockOperation, LockStep lockStep, string message)
        {
            lockInfoCallback.OnLockStatus(lockOperation, lockStep, message);
        }

        public void OnLogsRetrieved(int lockId, IEnumerable<LockLog> logs)
        {
            lockInfoCallback.OnLogsRetrieved(lockId, logs);
        }

        public void OnLockFiltered(int lockId)
        {
            // Filtered locks are logged here and then forwarded to the outer callback.
            logger.Debug(TAG, $"Lock {lockId} skipped, filtered");
            lockInfoCallback.OnLockFiltered(lockId);
        }

        public void OnLockKeyFailed(int lockId)
        {
            logger.Debug(TAG, $"Lock {lockId} skipped, key incorrect");
            lockInfoCallback.OnLockKeyFailed(lockId);
        }
    }
}
