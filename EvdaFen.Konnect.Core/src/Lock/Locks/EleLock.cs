/*
 * Drives one door-open sequence as a chain of notification replies, then watches the door until it
 * reports locked. A sign-in reply leads to setting the clock, the clock reply to the open command,
 * the unlock reply to a secondary lock query, and that reply to a timed log download; the end of
 * the logs starts status polling. If the device disconnects while the door is open, the operation
 * switches to CheckDoorStatus and reconnects up to ReconnectAttempts times before reporting the
 * door closed. The handlers share LockOperation, IsOpen, retryCount and lockOpenRequest with the
 * Lock base class.
 */
using System;
using System.Linq;
using System.Timers;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Logging;
using static EvdaFen.Konnect.Core.Lock.Locks.Consts;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public class EleLock : Lock
    {
        private static readonly string TAG = typeof(EleLock).Name;

        public EleLock(ILog logger, ILockInfoCallback lockInfoCallback, LockInfo lockInfo, IDevice device, IBleAdapter bleAdapter, EventManager eventManager)
            : base(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager)
        {
        }

        /// <summary>
        /// The status reply comes back through OnNotification: 0x55 while open sends the request
        /// again, and 0x43 ends the watch.
        /// </summary>
        public override void MonitorLockForClosure()
        {
            sendCommand_GetLockStatus();
        }

        public override void OnDeviceStateChanged(string address, BleDeviceState oldState, BleDeviceState state, string errorCode = null)
        {
            base.OnDeviceStateChanged(address, oldState, state, errorCode);

            // Starting a Monitor activity....
            if (state == BleDeviceState.Ready && IsOpen && LockOperation == LockOperation.CheckDoorStatus)
            {
                // The counter is reset after a successful reconnect, so the ReconnectAttempts
                // limit applies afresh from that point.
                this.retryCount = 0;
                return;
            }
            // The result of my door close will be a disconnection - waiting for a door lock event....
            if (state == BleDeviceState.Disconnected && IsOpen)
            {
                //Detecting a disconnect coming from having opened a door.
                //User (or someone) has closed the door - waiting for a door locked
                if (LockOperation == LockOperation.Open)
                {
                    // There is no return here: the first disconnect after opening falls straight
                    // into the CheckDoorStatus branch below and attempts a reconnect in the same
                    // call.
                    LockOperation = LockOperation.CheckDoorStatus;
                    this.retryCount = 0;
                }

                if (LockOperation == LockOperation.CheckDoorStatus)
                {
                    // With ReconnectAttempts at 0, the code gives up on the first disconnect,
                    // because retryCount has just been reset to 0 and 0 < 0 is false.
                    if (this.retryCount < ReconnectAttempts)
                    {
                        Retry();
                    } else
                    {
                        this.logger.Error(TAG, "Giving up connection attempts - assume door is now closed");
                        string reason = LockCloseReasons.GetReason(ReasonCode.LostConnection);
                        if (EventManager != null)
                        {
                            // The event uses lockOpenRequest.LockId.Value, so it needs a request
                            // with that id set. OnLockClosed reports LockInfo.Id instead and runs
                            // even when there is no EventManager.
                            EventManager.AddDoorLockedEvent(lockOpenRequest.LockId.Value, lockOpenRequest.DoorId, reason);
                        }
                        OnLockClosed(LockInfo.Id, reason);
                    }
                }

            }
        }

        public override bool OnNotification(string serviceUuid, string characteristicUuid, byte[] value)
        {

            // The base class gets the first chance to handle the notification. Every branch below
            // reads value[0], so an empty array throws IndexOutOfRangeException.
            bool handled = base.OnNotification(serviceUuid, characteristicUuid, value);
            if (handled)
            {
                return true;
            }

            // Sign-in success and both change-key results are all treated as the end of
            // authentication. During a door watch they restart polling; otherwise the open
            // sequence continues.
            if (value[0] == LOCK_RESULT_SIGNIN_OK || value[0] == LOCK_RESULT_CHANGEKEY || value[0] == LOCK_RESULT_CHANGEKEY_FAILED)
            {
                if (LockOperation == LockOperation.CheckDoorStatus)
                {
                    //Changekey failed will kill this connection - We need to re-auth
                    MonitorLockForClosure();
                }
                else
                {
                    LockOpenResult.AddDoorOpenStep(LockStep.SignIn);
                    sendCommand_SetTime();
                }
            }
            else if (value[0] == LOCK_RESULT_SET_TIME)
            {
                LockOpenResult.AddDoorOpenStep(LockStep.SetTime);
                sendCommand_OpenDoor();
            }
            else if (value[0] == LOCK_RESULT_UNLOCKED)
            {
                sendCommand_GetSecondaryLockStatus();
            }
            else if (value[0] == Consts.LOCK_RESULT_GETSECONDARY_LOCKSTATUS)
            {
                ProcessSecondaryLockResult(value);
                // If the log request cannot be sent, polling starts at once, so the door watch
                // still begins.
                if (!sendCommand_GetLogs(LOCK_COMMAND_GET_LOGS_TIMED))
                {
                    MonitorLockForClosure();
                }
            }
            else if (value[0] == Consts.LOCK_RESULT_GET_LOGS_COMPLETE || value[0] == Consts.LOCK_RESULT_GET_LOGS_ERROR)
            {
                if (value[0] == Consts.LOCK_RESULT_GET_LOGS_ERROR) {
                    this.logger.Debug(TAG, "Error getting logs");
                }
                MonitorLockForClosure();
            }
            else if (value[0] == Consts.LOCK_RESULT_LOCKED && lockOpenRequest != null)
            {
                // IsOpen is cleared before disconnecting, so the Disconnected state change that
                // follows fails the IsOpen test in OnDeviceStateChanged and starts no reconnect.
                // Without a lockOpenRequest, a 0x43 reply matches no branch.
                LockOperation = LockOperation.Unknown;
                IsOpen = false;
                if (EventManager != null)
                {
                    EventManager.AddDoorLockedEvent(LockInfo.Id, lockOpenRequest.DoorId, null);
                }
                bleDevice?.Disconnect(true);
                OnLockClosed(LockInfo.Id, null);
            }
            else if (IsOpen && value[0] == Consts.LOCK_RESULT_STATUS_OPEN)
            {
                MonitorLockForClosure();
            }
            else if (value[0] == Consts.LOCK_RESULT_GET_LOGS_TIMED && value.Length >= 14)
            {
                LogType type = (LogType)value[1];
                // The int at offset 6 is the user id for most records. For CorrelationIdChanged it
                // becomes the CorrelationId suffix instead (lock 12 with value 7 gives "12_7"),
                // and userId is 0. rawData is the hex of every byte after the code, with the
                // dashes removed; for example, 0x01 0xAB gives "01AB".
                LockLog log = new LockLog
                {
                    eventId = value[1],
                    logId = LockUtils.GetInt(value, 2),
                    userId = (type != LogType.CorrelationIdChanged ? LockUtils.GetInt(value, 6) : 0),
                    CorrelationId = (type == LogType.CorrelationIdChanged ? $"{Request.LockId}_{LockUtils.GetInt(value, 6)}": null),
                    unixTime = LockUtils.GetInt(value, 10),
                    rawData = BitConverter.ToString(value.Skip(1).ToArray()).Replace("-", string.Empty)
                };
                logger.Debug(TAG, $"Log: {log.logId} : {log.LogTimeStamp} : {log.LogType}");
                if (type == LogType.CorrelationIdChanged)
                {
                    logger.Debug(TAG, "Log: Correlation Id Changed: " + log.CorrelationId);
                }
                LockLogs.Add(log);
                handled = true;
            }
            // Only the base result and the log-record branch return true; the other branches act
            // on the reply but still return false.
            return handled;
        }

        /// <summary>
        /// Byte 1 holds a count, followed by 6-byte records starting at byte 2. The count is
        /// clamped to the records actually present: a 15-byte reply claiming 3 locks holds (15 - 2)
        /// / 6 = 2 full records, at offsets 2 and 8.
        /// </summary>
        protected void ProcessSecondaryLockResult(byte[] value)
        {
            int numSecondaryLocks = value.Length > 1 ? value[1] : 0;
            logger.Debug(TAG, $"# of secondary locks {numSecondaryLocks}");
            int availableSecondaryLocks = value.Length > 2 ? (value.Length - 2) / 6 : 0;
            if (numSecondaryLocks > availableSecondaryLocks)
            {
                logger.Debug(TAG, $"Secondary lock status holds data for {availableSecondaryLocks} locks only");
                numSecondaryLocks = availableSecondaryLocks;
            }
            if (numSecondaryLocks > 0)
            {
                var statusResult = new SecondaryLockStatusResult { Id = LockInfo.Id };
                for (var i = 0; i < numSecondaryLocks; i++)
                {
                    var index = (i * 6) + 2;
                    var secondaryLockStatus = new byte[6];
                    Array.Copy(value, index, secondaryLockStatus, 0, 6);

                    var lockStatus = new SecondaryLockStatus(secondaryLockStatus, false);
                    statusResult.SecondaryLockStatuses.Add(lockStatus);

                    // This reads lockOpenRequest.DoorId, so it needs an open request in place.
                    if (EventManager != null)
                    {
                        EventManager.AddSecondaryLockStatus(LockInfo.Id,
                                                                    lockStatus.LockId,
                                                                    lockOpenRequest.DoorId,
                                                                    lockStatus.BatteryLevels,
                                                                    lockStatus.FirmwareVersion.ToString(), LockOpenResult.TotalTime);
                    }
                }

                OnSecondaryLockStatus(statusResult);
            }
        }

        private void sendCommand_GetLockStatus()
        {
            logger.Debug(TAG, "Get Lock Status");
            // Only this request passes Strategy.GetDoorStatusInterval to SendMessage; the other
            // commands omit that argument.
            SendMessage(LockStep.GetStatus, new byte[] { LOCK_COMMAND_GETSTATUS }, serviceUuid, characteristicWriteUuid, Strategy.GetDoorStatusInterval);
        }

        protected void sendCommand_GetSecondaryLockStatus()
        {
            logger.Debug(TAG, "Get Secondary Status");
            SendMessage(LockStep.GetSecondaryLockStatus, new byte[] { LOCK_COMMAND_GETSECONDARY_LOCKSTATUS }, serviceUuid, characteristicWriteUuid);
        }

        protected void sendCommand_SetTime()
        {
            logger.Debug(TAG, "Setting time");
            // Converts whole seconds since the Unix epoch, taken from UtcNow; the epoch's
            // unspecified Kind does not affect the subtraction. Convert.ToInt32 rounds the
            // fraction to the nearest integer and throws OverflowException once the value exceeds
            // Int32.MaxValue.
            var result = Convert.ToInt32((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
            var timeArray = LockUtils.GetBytes(result);
            // The message is the SET_TIME byte followed by the output of LockUtils.GetBytes. The
            // lock's 0x57 reply triggers the open command.
            var arrayBuilder = ByteArrayBuilder.Create().Append(LOCK_COMMAND_SET_TIME).Append(timeArray);
            SendMessage(LockStep.SetTime, arrayBuilder.ToArray(), serviceUuid, characteristicWriteUuid);
        }
    }
}
