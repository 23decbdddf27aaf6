/*
 * Drives a lock over BLE and adds a firmware-update flow on top of EleLock. Execute and
 * ExecuteLockOperation reset per-operation state, rebuild the command list and connect.
 * OnNotification gives each payload to the registered commands before the base handler. If the
 * lock disconnects during an update while LockRebooting is set, DoStartScanForLock scans for it
 * again and starts a not-found timer. Sightings go through OnDeviceFound, OnExpectedLockFound and
 * UpdateLockInfo, which switch to the bootloader characteristics and BootloaderKey and reconnect.
 * Request, LockOperation, LockRebooting, LockKey, Result and lockCommands are shared across these
 * callbacks.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Lock.Locks.Commands;
using EvdaFen.Konnect.Core.Lock.Locks.Commands.Bootloader;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public class EleLock1 : EleLock, Ble.IScanningCallback, Capabilities.IOTABootloadingCapability
    {
        private static readonly string TAG = typeof(EleLock1).Name;
        /// <summary>
        /// Null until DoStartScanForLock creates it; it is a one-shot 30 second timer that every
        /// sighting of the lock's address restarts.
        /// </summary>
        protected System.Timers.Timer lockNotFoundTimer;

        /// <summary>
        /// Rebuilt by RegisterLockCommands on each execution; OnNotification offers every payload
        /// to these commands in list order.
        /// </summary>
        internal List<ILockCommand> lockCommands = new List<ILockCommand>();

        public EleLock1(ILog logger, ILockInfoCallback lockInfoCallback, LockInfo lockInfo, 
                        Common.IDevice device, Ble.IBleAdapter bleAdapter, EventManager eventManager)
                      : base(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager)
        {
        }

        public override void RegisterLockCommands()
        {
            // Clearing first stops repeated executions from stacking duplicate commands that would
            // each see the same notifications.
            lockCommands.Clear();

            lockCommands.Add(new UpdateFirmwareCommand(logger, Request, this));
        }

        /// <summary>
        /// Returns true and stores the new info when none is stored or when the id or device name
        /// differs; otherwise it keeps the old info and returns false.
        /// </summary>
        public virtual bool UpdateLockInfo(LockInfo lockInfo)
        {
            bool updated = false;

            if (LockInfo == null)
            {
                updated = true;
            }
            else if (LockInfo.Id != lockInfo.Id)
            {
                updated = true;
            }
            else if (LockInfo.DeviceInfo.Name != lockInfo.DeviceInfo.Name)
            {
                updated = true;
            }

            if (updated)
            {
                LockInfo = lockInfo;

                // All three conditions must hold: a firmware update is pending, the new info
                // reports bootloader mode, and a reboot is expected.
                if (Request.LockOperation == LockOperation.UpdateFirmware && lockInfo.IsBootloaderMode && LockRebooting)
                {
                    LockOperation = LockOperation.UpdateFirmware;

                    ResetCharacteristics(
                        "00060000-f8ce-11e4-abf4-0002a5d5c51b", 
                        "00060001-f8ce-11e4-abf4-0002a5d5c51b", 
                        "00060001-f8ce-11e4-abf4-0002a5d5c51b");
                    logger.Debug(TAG, "Discovered lock in bootloader mode");
                    // Clearing the flag here means a later sighting cannot start a second
                    // reconnect.
                    LockRebooting = false;
                    // The scan is stopped before connecting, and the reason tells the scan
                    // callback that the lock was found rather than lost.
                    bleAdapter.StopScan(Ble.StopScanReason.ExpectedLockFound);

                    // The bootloader session is authenticated with the request's BootloaderKey
                    // instead of its normal Key.
                    LockKey = (Request as Operations.UpdateFirmwareRequest).BootloaderKey;
                    bleAdapter.Connect(this, LockInfo.DeviceInfo.Address, Strategy.PeripheralConnectionTimeout, 0);
                }
            }

            return updated;
        }

        /// <summary>
        /// Resets per-operation state, takes the lock key from the request and starts the BLE
        /// connection; the lock status is reported as Connecting before the connect call.
        /// </summary>
        protected void ExecuteLockOperation(LockOperationRequest lockOperationRequest)
        {
            ResetCharacteristics();

            Request = lockOperationRequest;
            LockOperation = Request.LockOperation;

            // The commands are built with Request, so this has to come after Request is assigned.
            RegisterLockCommands();

            IsOpen = false;
            UsingPrevKey = false;
            retryCount = 0;

            LockKey = Request.Key;

            logger.Debug(TAG, $"Connecting to lock {LockInfo.Id}");
            Result = Request.Result;
            OnLockStatus(LockOperation, LockStep.Connecting, "Connecting...");
            bleAdapter.Connect(this, LockInfo.DeviceInfo.Address, Strategy.PeripheralConnectionTimeout, 0);
        }

        /// <summary>
        /// Follows the same steps as ExecuteLockOperation. If the lock already advertises
        /// bootloader mode, it connects straight to the bootloader characteristics with
        /// BootloaderKey, so no reboot or rescan is needed.
        /// </summary>
        public void Execute(UpdateFirmwareRequest request)
        {
            ResetCharacteristics();

            Request = request;
            LockOperation = request.LockOperation;

            RegisterLockCommands();

            IsOpen = false;
            UsingPrevKey = false;
            retryCount = 0;

            LockKey = request.Key;

            logger.Debug(TAG, $"Connecting to lock {LockInfo.Id}");
            Result = request.Result;

            if (LockInfo.IsBootloaderMode)
            {
                ResetCharacteristics(
                    "00060000-f8ce-11e4-abf4-0002a5d5c51b",
                    "00060001-f8ce-11e4-abf4-0002a5d5c51b",
                    "00060001-f8ce-11e4-abf4-0002a5d5c51b");

                logger.Debug(TAG, "Lock already in bootloader mode");
                LockKey = request.BootloaderKey;
            }

            OnLockStatus(LockOperation, LockStep.Connecting, "Connecting...");
            bleAdapter.Connect(this, LockInfo.DeviceInfo.Address, Strategy.PeripheralConnectionTimeout, 0);
        }

        public override bool OnNotification(string serviceUuid, string characteristicUuid, byte[] value)
        {
            // The timeout is cancelled first, so a payload that is ignored or unhandled still
            // counts as a response.
            CancelNotificationTimeout();

            // Late notifications that arrive after the operation finished and was reset to Unknown
            // are acknowledged and dropped.
            if (Result.OperationCompleted && LockOperation == LockOperation.Unknown)
            {
                logger.Debug(TAG, "Operation completed, ignoring notification.");
                return true;
            }

            // FirstOrDefault stops at the first command whose Handle returns true, so at most one
            // command consumes a payload.
            var handlingCommand = lockCommands.FirstOrDefault(x => x.Handle(value));

            if (handlingCommand != null)
            {
                return true;
            }

            return base.OnNotification(serviceUuid, characteristicUuid, value);
        }

        public void StartScanForLock()
        {
            // We need to allow some time for the lock to close the BLE connection before
            // we disconnect the device. Otherwise, some locks will not function properly
            // on next try.
            Task.ScheduleTask(() => Disconnect(), 2000);

        }

        /// <summary>
        /// Uses the null-conditional operator because the timer exists only after
        /// DoStartScanForLock has run.
        /// </summary>
        public void OnStart()
        {
            lockNotFoundTimer?.Start();
        }

        public void OnStop(Ble.StopScanReason stopScanReason)
        {
            lockNotFoundTimer?.Stop();

            // A new scan that interrupts detection while an open request is pending is reported as
            // a door-locked event and a lock closure.
            if (stopScanReason == Ble.StopScanReason.NewScan && lockOpenRequest != null)
            {
                string reason = LockCloseReasons.GetReason(ReasonCode.LockDetectionInterrupted);
                logger.Error(TAG, reason);

                EventManager?.AddDoorLockedEvent(lockOpenRequest.LockId.Value, lockOpenRequest.DoorId, reason);
                OnLockClosed(LockInfo.Id, reason);
            }
        }

        virtual public void OnExpectedLockFound(Ble.DeviceInfo deviceInfo)
        {
            var foundLockInfo = new LockInfo(deviceInfo);

            // During a firmware update the lock-type check is skipped, so a sighting is accepted
            // even when its advertised data yields a different type.
            if (foundLockInfo.LockType == LockInfo.LockType || (Request.LockOperation == LockOperation.UpdateFirmware))
            {
                UpdateLockInfo(foundLockInfo);
            }
        }

        public void OnDeviceFound(Ble.DeviceInfo deviceInfo)
        {
            if (deviceInfo.Address == LockInfo.DeviceInfo.Address)
            {
                // Stop followed by Start restarts the 30 second countdown, so the timer fires only
                // after 30 seconds with no sighting.
                lockNotFoundTimer.Stop();
                lockNotFoundTimer.Start();
                OnExpectedLockFound(deviceInfo);
            }
        }

        protected virtual void LockNotFoundTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // A timeout only fails firmware updates; for any other operation, expiry does nothing.
            if (Request.LockOperation == LockOperation.UpdateFirmware)
            {
                bleAdapter.StopScan(Ble.StopScanReason.TimeOut);
                string message = "Lock not detected after rebooting into bootloader mode";
                logger.Error(TAG, message);

                Result.Failed(message);
                OnLockOperationResult(Result, false);
            }
        }

        protected void DoStartScanForLock()
        {
            OnLockStatus(LockOperation, LockStep.GetStatus, "Scanning for lock.");

            // AutoReset false makes this a one-shot timer, so the failure is reported at most once
            // per countdown.
            lockNotFoundTimer = new System.Timers.Timer(30000)
            {
                AutoReset = false
            };
            lockNotFoundTimer.Elapsed += new ElapsedEventHandler(LockNotFoundTimerElapsed);

            // The scan starts 500 ms later on a timer thread, so the callbacks below run off the
            // caller's thread.
            Timer timer = new System.Timers.Timer(500)
            {
                AutoReset = false
            };

            timer.Elapsed += new ElapsedEventHandler((object sender, ElapsedEventArgs e) =>
            {
                logger.Debug(TAG, "Scanning for Lock.");
                var scanOptions = new Ble.ScanOptions
                {
                    Address = LockInfo.DeviceInfo.Address,
                    ScanType = Ble.ScanType.All
                };

                if (Request.LockOperation == LockOperation.UpdateFirmware)
                {
                    // For updates the scan looks for advertising changes from a device named as
                    // the bootloader, for a duration of 60.
                    scanOptions.ScanType = Ble.ScanType.AdvertisingDataChanged;
                    scanOptions.DeviceName = Consts.BOOTLOADER_LOCK_NAME;
                    scanOptions.ScanDuration = 60;
                }

                try
                {
                    bleAdapter.StartScan(scanOptions, this);
                }
                catch (Ble.BluetoothNotAvailableException)
                {
                    // Bluetooth being unavailable is reported for open requests and firmware
                    // updates. For other operations the exception is swallowed, and the not-found
                    // timer may never start.
                    if (Request.LockOperation == LockOperation.Open)
                    {
                        string reason = LockCloseReasons.GetReason(ReasonCode.BleUnavailable);
                        logger.Debug(TAG, reason);

                        EventManager?.AddDoorLockedEvent(lockOpenRequest.LockId.Value, lockOpenRequest.DoorId, reason);
                        OnLockClosed(LockInfo.Id, reason);
                    }
                    else if (Request.LockOperation == LockOperation.UpdateFirmware)
                    {
                        string reason = LockCloseReasons.GetReason(ReasonCode.BleUnavailable);
                        logger.Error(TAG, reason);

                        Result.Failed(reason);
                        OnLockOperationResult(Result, false);
                    }
                }
            });

            timer.Start();
        }

        public override void OnDeviceStateChanged(string address, Ble.BleDeviceState oldState, Ble.BleDeviceState state, string errorCode = null)
        {
            // The base handler runs first so that its disconnect handling is done before the
            // update-specific steps.
            base.OnDeviceStateChanged(address, oldState, state, errorCode);

            if(state == Ble.BleDeviceState.Disconnected && Request.LockOperation == LockOperation.UpdateFirmware)
            {
                if (LockRebooting)
                {
                    // Rescanning happens only when a reboot into bootloader mode is expected, and
                    // it starts 1000 ms after the disconnect.
                    Task.ScheduleTask(() => DoStartScanForLock(), 1000);
                }

                (lockCommands.FirstOrDefault(x => x is UpdateFirmwareCommand) as UpdateFirmwareCommand)?.Reset();
            }
        }
    }
}
