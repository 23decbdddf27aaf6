/*
 * EleLock2 extends EleLock1 with commands for advertising rate, battery advertising unit,
 * secondary keys, reboot, lock session timeout and custom data. It reads the lock's random number
 * and open/closed state from the advertised manufacturer data whenever lock info changes. A
 * CustomOperationRequest runs as a chain: Execute stores it and starts the first step. Each later
 * OnLockOperationResult appends the step's result and builds the next command, until every step
 * has run or one fails. After a disconnect while the door is open, the lock is watched by
 * scanning. An advertisement showing it closed, or a not-found timeout, reports the door locked.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Locks.Commands;
using EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public class EleLock2 : EleLock1,
                            ISetBleAdvertisingRateCapability,
                            IUpdateCustomDataCapability,
                            ISecondaryKeyCapability,
                            ISetBatteryAdvertisingUnit,
                            ISetLockSessionDefaultTimeout
    {
        private static readonly string TAG = typeof(EleLock2).Name;

        public int? SecondaryLockCount;

        /// <summary>
        /// Non-null only while a multi-step custom operation is running; OnLockOperationResult and
        /// OnNotification branch on it, and it is cleared before the combined result is reported.
        /// </summary>
        private CustomOperationRequest customOperationRequest;
        /// <summary>
        /// Index of the custom operation step now running; it starts at 0 and is advanced once per
        /// step result.
        /// </summary>
        private int customOperationIndex;
        /// <summary>
        /// Counts consecutive UpdateLockInfo calls whose manufacturer data matched the stored data;
        /// once it exceeds 5 the next identical update is processed anyway.
        /// </summary>
        private int lockInfoUnchangedCounter;
        /// <summary>
        /// Started on the first lock-not-found tick and set back to null when the lock is seen
        /// again; its elapsed time plus a fixed 30 seconds is the out-of-range time shown in status
        /// messages.
        /// </summary>
        protected Stopwatch lockOutOfRangeSince;

        /// <summary>
        /// Set when the link drops while the door is open; null means no offline deadline, so the
        /// lock-not-found path keeps restarting instead of assuming closure.
        /// </summary>
        private TimeSpan? lockClosureOfflineTimeout;

        public EleLock2(ILog logger, ILockInfoCallback lockInfoCallback, LockInfo lockInfo,
                        IDevice device, IBleAdapter bleAdapter, EventManager eventManager)
            : base(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager)
        {
            // Extract RandomNumber & LockOpen from Advertising Data
            ProcessHeader();
        }

        /// <summary>
        /// Three paths: with no detection method the link is simply dropped; a Poll method on
        /// either the request or the strategy uses the base class polling; otherwise a scan watches
        /// advertisements, where ProcessHeader spots the open-to-closed change.
        /// </summary>
        public override void MonitorLockForClosure()
        {
            if (Request.LockClosureDetectionMethod == LockClosureDetectionMethod.None)
            {
                logger.Debug(TAG, "Lock Closure Detection not required, disconnecting.");
                Disconnect();
            }
            else if (Request.LockClosureDetectionMethod == LockClosureDetectionMethod.Poll ||
                     this.Strategy.LockClosureDetectionMethod == LockClosureDetectionMethod.Poll)
            {
                base.MonitorLockForClosure();
            }
            else
            {
                StartScanForLock();
            }
        }

        public override void Disconnect()
        {
            // The operation is read before base.Disconnect runs, so the reboot check below uses
            // the value held when Disconnect was called.
            LockOperation lockOperation = LockOperation;
            
            base.Disconnect();
            
            if (bleAdapter.IsScanning)
            {
              bleAdapter.StopScan(StopScanReason.TimeOut);
            }
            
            // A reboot's result is reported once the link is dropped, passing false because the
            // disconnect has already been done.
            if (lockOperation == LockOperation.Reboot)
            {
                OnLockOperationResult(Result, false);
            }
        }

        #region Public Methods

        public override void RegisterLockCommands()
        {
            base.RegisterLockCommands();

            // A firmware update keeps only the base class commands; every command below is
            // registered for all other operations.
            if (Request.LockOperation != LockOperation.UpdateFirmware)
            {
                // SignIn Commands
                lockCommands.Add(new ExtendedSignInCommand(logger, Request, this));
                lockCommands.Add(new GetRandomNumberCommand(logger, Request, this));

                lockCommands.Add(new ChangeKeyCommand(logger, Request, this));
                lockCommands.Add(new UnlockedExtendedCommand(logger, Request, this));
                // Lock Commands
                lockCommands.Add(new GetSecondaryLockStatusExtendedCommand(logger, Request, this));
                lockCommands.Add(new GetLogsCommand(logger, Request, this));
                lockCommands.Add(new SetBleAdvertisingRateCommand(logger, Request, this));
                lockCommands.Add(new SetBatteryAdvertisingUnitCommand(logger, Request, this));
                lockCommands.Add(new AddSecondaryKeyCommand(logger, Request, this));
                lockCommands.Add(new ModifySecondaryKeyCommand(logger, Request, this));

                lockCommands.Add(new RebootLockCommand(logger, Request, this));

                // The session timeout command is registered only for locks that advertise the
                // LockSession capability, matching the guard in
                // Execute(SetLockSessionDefaultTimeoutRequest).
                if (LockInfo.LockCapabilities.Contains(LockCapabilities.LockSession))
                {
                    lockCommands.Add(new SetLockSessionDefaultTimeoutCommand(logger, Request, this));
                }
            }
        }

        public override bool UpdateLockInfo(LockInfo lockInfo)
        {
            // During a firmware update the change detection below is skipped and the base class
            // decides, with the unchanged counter reset.
            if (Request?.LockOperation == LockOperation.UpdateFirmware)
            {
                lockInfoUnchangedCounter = 0;
                return base.UpdateLockInfo(lockInfo);
            }

            bool lockInfoChanged = false;

            if (LockInfo == null)
            {
                lockInfoChanged = true;
            }
            else if (!LockInfo.DeviceInfo.ManufacturerData.SequenceEqual(lockInfo.DeviceInfo.ManufacturerData))
            {
                lockInfoChanged = true;
            }

            // Temp fix for iOS: Lock remains closed when door opens
            if (!lockInfoChanged && lockInfoUnchangedCounter > 5)
            {
                logger.Debug(TAG, "Forcing lockinfo change, counter exceeded");
                lockInfoChanged = true;
            }

            // Only on a change is the new info stored and the header parsed again; the return
            // value tells the caller whether that happened.
            if (lockInfoChanged)
            {
                this.LockInfo = lockInfo;
                lockInfoUnchangedCounter = 0;
                ProcessHeader();
            }
            else
            {
                lockInfoUnchangedCounter++;
            }

            return lockInfoChanged;
        }

        protected virtual void ProcessHeader()
        {
            // Process RandomNumber
            RandomNumber = LockInfo.DeviceInfo.ManufacturerData.Skip(6).Take(10).ToArray();

            // Process Lock Open
            if (IsOpen)
            {
                // Only the open-to-closed transition is handled here; a null LockOpen counts as
                // closed because GetValueOrDefault gives false.
                if (!this.LockInfo.LockOpen.GetValueOrDefault())
                {
                    IsOpen = false;
                    // Stopping the scan as ExpectedLockFound ends the closure watch started by
                    // MonitorLockForClosure or OnDeviceStateChanged.
                    bleAdapter.StopScan(StopScanReason.ExpectedLockFound);
                    logger.Debug(TAG, "Lock Closed");
                    // The door locked event needs the open request's lock and door ids, so it is
                    // skipped when there is no event manager or no open request; OnLockClosed is
                    // still raised.
                    if (EventManager != null && lockOpenRequest != null)
                    {
                        EventManager.AddDoorLockedEvent(lockOpenRequest.LockId.Value, lockOpenRequest.DoorId, null);
                    }
                    OnLockClosed(LockInfo.Id, null);
                }
            }
        }

        /// <summary>
        /// These overloads add no checks of their own and pass the request straight to
        /// ExecuteLockOperation.
        /// </summary>
        public void Execute(UpdateBleAdvertisingRateRequest request)
        {
            ExecuteLockOperation(request);
        }

        public void Execute(SetBatteryAdvertisingUnitRequest request)
        {
            ExecuteLockOperation(request);
        }

        public void Execute(UpdateCustomDataRequest request)
        {
            ExecuteLockOperation(request);
        }

        public void Execute(AddSecondaryKeyRequest request)
        {
            ExecuteLockOperation(request);
        }

        public void Execute(ModifySecondaryKeyRequest request)
        {
            ExecuteLockOperation(request);
        }

        public void Execute(RebootLockRequest request)
        {
            ExecuteLockOperation(request);
        }

        public void Execute(SetLockSessionDefaultTimeoutRequest request)
        {
            // Without the LockSession capability the request is dropped silently and no result is
            // reported.
            if (LockInfo.LockCapabilities.Contains(LockCapabilities.LockSession))
            {
                ExecuteLockOperation(request);
            }
        }

        public void Execute(CustomOperationRequest request)
        {
            // A one-step custom operation runs as a plain operation: its custom markers are
            // cleared and customOperationRequest stays null, so its result takes the normal path.
            if (request.LockOperations.Count == 1)
            {
                logger.Warn(TAG, "Custom Operation Requested with only a single operation!");
                var lockOperationRequest = request.LockOperations.First();
                lockOperationRequest.CustomOperationIndex = null;
                lockOperationRequest.IsLastCustomOperation = null;
                lockOperationRequest.Execute(this);
                return;
            }

            if (string.IsNullOrWhiteSpace(request.Name))
            {
                logger.Debug(TAG, "Custom Operation Requested");
            }
            else
            {
                logger.Debug(TAG, "Custom Operation Requested (" + request.Name + ")");
            }

            // State must be set before the first step starts, because its result comes back
            // through OnLockOperationResult, which uses these fields to pick the next step. An
            // empty operation list reaches First() and throws.
            customOperationRequest = request;
            customOperationIndex = 0;

            request.LockOperations.First().Execute(this);
        }

        #endregion Public Methods

        #region Protected Methods

        public override void OnLockOperationResult(LockOperationResult lockOperationResult, bool disconnect = false)
        {
            // Is this part of a Custom Operation?
            CustomOperationResult customOperationResult = null;

            if (customOperationRequest != null)
            {
                customOperationRequest.Result.Add(lockOperationResult);

                customOperationIndex++;
                // Trace with three steps: results move the index to 1 and 2, each time starting
                // the next step; the third result makes it 3 >= 3 and finishes. A result with
                // OperationCompleted false finishes early, leaving later steps unrun.
                if (customOperationIndex >= customOperationRequest.LockOperations.Count || !lockOperationResult.OperationCompleted)
                {
                    bool disconnectCustomOperationResult = customOperationRequest.Disconnect;

                    customOperationResult = customOperationRequest.Result;
                    customOperationIndex = 0;
                    // The custom state is cleared before the base calls below, so any result that
                    // arrives during them takes the non-custom path.
                    customOperationRequest = null;

                    LockOpenResult lockOpenResult = customOperationResult.LockOpenResult;
                    if (lockOpenResult != null)
                    {
                        // An open result inside the chain is reported on its own first, with the
                        // caller's disconnect flag, so the combined result then passes false to
                        // avoid a second disconnect.
                        base.OnLockOperationResult(lockOpenResult, disconnect);
                        if (disconnect)
                        {
                            // Don't disconnect after the next call
                            disconnect = false;
                        }
                    }
                    else
                    {
                        // In the exceptional case where Disconnect is requested but no Open was performed
                        disconnect = disconnectCustomOperationResult;
                    }

                    base.OnLockOperationResult(customOperationResult, disconnect);

                    return;
                }

                // Later steps skip Execute and build their command here; Request and Result are
                // swapped to the step's own objects so notifications for this step update them.
                BleCommand commandToSend = null;

                var operation = customOperationRequest.LockOperations[customOperationIndex];
                logger.Debug(TAG, string.Format("Start custom operation sub-task {0}: {1}", customOperationIndex, operation.LockOperation));
                this.Request = operation;

                // Update Request.LockOperation to be the next LockOperation and send the command for that step
                if (operation is UpdateCustomDataRequest)
                {
                    Result = new UpdateCustomDataResult(operation);
                    commandToSend = new SetCustomDataCommand(logger, operation as UpdateCustomDataRequest, this).Build();
                }
                else if (operation is AddSecondaryKeyRequest)
                {
                    Result = new AddSecondaryKeyResult(operation);
                    commandToSend = new AddSecondaryKeyCommand(logger, operation as AddSecondaryKeyRequest, this).Build();
                }
                else if (operation is ModifySecondaryKeyRequest)
                {
                    Result = new ModifySecondaryKeyResult(operation);
                    commandToSend = new ModifySecondaryKeyCommand(logger, operation as ModifySecondaryKeyRequest, this).Build();
                }
                else if (operation is LockOpenRequest)
                {
                    Result = new LockOpenResult(operation as LockOpenRequest);
                    commandToSend = new UnlockedExtendedCommand(logger, operation as LockOpenRequest, this).Build();
                }
                else if (operation is MLockSetModeRequest)
                {
                    Result = new MLockSetModeResponse(operation);
                    commandToSend = new MLockSetModeCommand(logger, operation as MLockSetModeRequest, this).Build();
                }
                else if (operation is MLockExtenderCommandRequest)
                {
                    Result = new MLockExtenderCommandResponse(operation);
                    commandToSend = new MLockExtenderCommand(logger, operation as MLockExtenderCommandRequest, this).Build();
                }
                else if (operation is QReaderCommandRequest)
                {
                    Result = new QReaderCommandResponse(operation);
                    // QReader steps reuse the MLockQReaderCommand already in lockCommands,
                    // pointing its Request at this step instead of building a new command.
                    var cmd = lockCommands.FirstOrDefault(x => x is MLockQReaderCommand) as MLockQReaderCommand;
                    cmd.Request = operation as QReaderCommandRequest;
                    commandToSend = cmd.Build();
                }
                else if (operation is MLockSetLockerCountRequest)
                {
                    // Locker count steps use the Result object already attached to the request,
                    // not a new one.
                    Result = operation.Result;
                    commandToSend = new MLockSetLockerCountCommand(logger, operation as MLockSetLockerCountRequest, this).Build();
                }
                else
                {
                    throw new Exception("Unsupported lock operation");
                }
                
                // Each step is sent after the strategy's CustomLockOperationMessageDelay.
                SendCommand(commandToSend, Strategy.CustomLockOperationMessageDelay);
            }
            else
            {
                base.OnLockOperationResult(lockOperationResult, disconnect);
            }
        }

        public override void OnNotificationEnabled(string serviceUuid, string characteristicUuid)
        {
            // The interval is 200 * retryCount + 1 milliseconds: 1 ms on the first attempt, 201 ms
            // when retryCount is 1, 401 ms when it is 2.
            var timer = new Timer(200 * retryCount + 1); // trigger retry after successively longer timeout

            timer.Elapsed += (sender, e) =>
                {
                    // The extended sign-in is tried only on the first attempt, only for locks with
                    // RandomNumberInAdvertisingData and not during a firmware update; every other
                    // case asks the lock for its random number. retryCount is read when the timer
                    // fires, not when it is created.
                    var command = LockInfo.LockCapabilities.Contains(LockCapabilities.RandomNumberInAdvertisingData) && retryCount == 0 && Request.LockOperation != LockOperation.UpdateFirmware
                            ? new ExtendedSignInCommand(logger, Request, this).Build()
                            : new GetRandomNumberCommand(logger, Request, this).Build();
                    SendCommand(command);
                };
            // AutoReset false makes the timer fire once, so each enable sends a single command.
            timer.AutoReset = false;
            timer.Start();
        }

        public override bool OnNotification(string serviceUuid, string characteristicUuid, byte[] value)
        {
            // The first byte is the command result code; an empty array throws here.
            byte commandResultCode = value[0];

            if (!Result.SecondaryKeyModified)
            {
                if (customOperationRequest != null)
                {
                    if (customOperationRequest.SecondaryKeyGracePeriod != null)
                    {
                        // During a custom operation with a secondary key grace period, the
                        // modify-complete code is handled here before the base class sees it, and
                        // only while SecondaryKeyModified is still false.
                        if (commandResultCode == Consts.LOCK_RESULT_MODIFY_SECONDARYKEY_COMPLETE)
                        {
                            logger.Debug(TAG, "Active Secondary Key Modified");
                            Result.SecondaryKeyModified = true;
                            return true;
                        }
                    }
                }
            }

            // The base class gets the first chance at every other notification; only codes it
            // leaves unhandled are checked below.
            bool result = base.OnNotification(serviceUuid, characteristicUuid, value);
            if (!result)
            {
                switch (commandResultCode)
                {
                    case Consts.LOCK_RESULT_SET_CUSTOMDATA:
                        Result.CustomDataChanged = true;
                        logger.Debug(TAG, "Custom Data Changed");
                        result = true;
                        break;

                    default:
                        // Unknown codes are logged and the method returns false.
                        logger.Warn(TAG, "Unhandled notification: " + value.ToCsv());
                        break;
                }
            }

            return result;
        }

        public override void OnDeviceStateChanged(string address, BleDeviceState oldState, BleDeviceState state, string errorCode = null)
        {
            base.OnDeviceStateChanged(address, oldState, state, errorCode);

            // Closure is watched only when the link drops while the door is open and the request
            // asks for detection.
            if (state == BleDeviceState.Disconnected
                && IsOpen
                && Request.LockClosureDetectionMethod != LockClosureDetectionMethod.None)
            {
                // monitor lock for closure
                LockOperation = LockOperation.CheckDoorStatus;

                // if lock is ondemand- use timeout passed from server else use default timeout
                lockClosureOfflineTimeout = LockInfo.IsOnDemandLock
                    ? Request.LockClosureOfflineTimeout
                    : Request.LockClosureOfflineTimeout ?? TimeSpan.FromSeconds(30);

                if (lockClosureOfflineTimeout.HasValue)
                {
                    logger.Debug(TAG, string.Format("LockClosureOfflineTimeout = {0}", lockClosureOfflineTimeout));
                }
                else
                {
                    logger.Debug(TAG, "LockClosureOfflineTimeout = <None>");
                }

                // Wait just over 1 second to give the lock a chance to finish conversation
                Task.ScheduleTask(DoStartScanForLock, 1000);
            }
        }

        public override void OnExpectedLockFound(DeviceInfo deviceInfo)
        {
            if (lockOutOfRangeSince != null)
            {
                // The stopwatch time gets the same 30-second offset as in
                // LockNotFoundTimerElapsed; for example 12.4 s elapsed is reported as 42 s, since
                // Convert.ToInt32 rounds to the nearest whole number.
                int duration = Convert.ToInt32((lockOutOfRangeSince.Elapsed + TimeSpan.FromSeconds(30)).TotalSeconds);
                string status = string.Format("Lock back in range: {0}s", duration);
                logger.Info(TAG, status);
                OnLockStatus(LockOperation, LockStep.GetStatus, status);
                lockOutOfRangeSince = null;
            }
            base.OnExpectedLockFound(deviceInfo);
        }

        protected override void LockNotFoundTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The stopwatch starts on the first not-found tick and keeps running over later ticks
            // until the lock is found.
            if (lockOutOfRangeSince == null)
            {
                lockOutOfRangeSince = Stopwatch.StartNew();
            }
            TimeSpan totalDuration = lockOutOfRangeSince.Elapsed + TimeSpan.FromSeconds(30);
            string status = string.Format("Lock not detected - it may be powered off or out of range: {0}s", totalDuration.TotalSeconds);
            logger.Warn(TAG, status);
            OnLockStatus(LockOperation, LockStep.GetStatus, status);

            if (LockOperation == LockOperation.CheckDoorStatus)
            {
                // Trace with the default 30-second timeout: the first tick gives 0 + 30 >= 30, so
                // the door is assumed closed at once; with 60 seconds the stopwatch must reach 30
                // seconds first.
                if (lockClosureOfflineTimeout != null && totalDuration >= lockClosureOfflineTimeout.Value)
                {
                    bleAdapter.StopScan(StopScanReason.TimeOut);
                    logger.Error(TAG, string.Format("Lock not detected after {0}s - assume door is now closed", totalDuration.TotalSeconds));
                    string reason = LockCloseReasons.GetReason(ReasonCode.NotFound);
                    EventManager?.AddDoorLockedEvent(lockOpenRequest.LockId.Value, lockOpenRequest.DoorId, reason);
                    OnLockClosed(LockInfo.Id, reason);
                }
                else
                {
                    // Until the deadline, or always when there is no deadline, OnStart runs again
                    // to keep looking for the lock.
                    OnStart();
                }
            }
            else
            {
                // Outside the closure watch, a missing lock is handled by the base class.
                base.LockNotFoundTimerElapsed(sender, e);
            }
        }

        #endregion Protected Methods
    }
}
