/*
 * Drives a Bluetooth LE lock through connect, notification registration, a random-number
 * challenge, an HMAC sign-in, an optional key change and the open command, with subclasses adding
 * commands and closure monitoring. Execute resets per-run state and asks the adapter to connect;
 * OnDeviceStateChanged registers notifications once the device is Ready, or retries and finally
 * reports failure on an unexpected disconnect. OnNotificationEnabled schedules the random-number
 * request, and OnNotification dispatches on the first response byte to the next step. SendMessage
 * writes each command on a one-shot timer and arms a response timeout, and messageId and
 * notificationTimer are the shared state tying a send to its reply. Outcomes flow out through
 * ILockInfoCallback and EventManager.
 */
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Locks.Commands;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Timers;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    /// <summary>
    /// Implements the device state callback because it passes itself to Connect, so connection
    /// changes for its address come back into OnDeviceStateChanged.
    /// </summary>
    public abstract class Lock:IBleDeviceStateChangedCallback
    {
        private static readonly string TAG = typeof(Lock).Name;
        protected ILog logger;
        protected ILockInfoCallback LockInfoCallback;
        public LockInfo LockInfo;
        protected IDevice device;
        protected IBleAdapter bleAdapter;
        /// <summary>
        /// Resolved from the adapter by address on every access, so it can be null before
        /// connecting or once the adapter no longer knows the device, which is why callers use the
        /// null-conditional operator.
        /// </summary>
        protected IBleDevice bleDevice
        {
            get
            {
                return bleAdapter.GetDeviceByAddress(LockInfo.DeviceInfo.Address);
            }
        }
        public EventManager EventManager;
        public LockOperationRequest Request;
        /// <summary>
        /// Null whenever Request is not a LockOpenRequest; members that dereference it without a
        /// check assume an open request is running.
        /// </summary>
        protected LockOpenRequest lockOpenRequest {
            get
            {
                return Request as LockOpenRequest;
            }
        }
        public LockOpenResult LockOpenResult {
            get
            {
                return Result as LockOpenResult;
            }
        }
        public bool LockRebooting { get; set; }
        public Strategy Strategy;
        public bool IsOpen;
        /// <summary>
        /// Counts reconnects in the current run: reset by Execute, incremented by Retry and
        /// compared with ReconnectAttempts on each disconnect.
        /// </summary>
        protected int retryCount = 0;
        public string LockKey;
        public LockOperation LockOperation;
        /// <summary>
        /// Replaced with a new GUID by each SendMessage and cleared by Disconnect; a pending
        /// response timeout acts only if this still equals the id it captured.
        /// </summary>
        private string messageId;
        public LockOperationResult Result;
        public bool UsingPrevKey;
        /// <summary>
        /// Holds the challenge bytes from the GetRandomNumber response; CreateHashKey hashes it, so
        /// it must be set before sign-in.
        /// </summary>
        public byte[] RandomNumber = null;
        public readonly int MAXLOGS = 20;
        protected string defaultServiceUuid = "00000000-0000-1000-8000-00805f9b34fb";
        protected string defaultCharacteristicWriteUuid = "00000000-0000-1000-8000-00805f9b34fb";
        protected string defaultCharacteristicNotifyUuid = "00000000-0000-1000-8000-00805f9b34fb";
        protected string serviceUuid = "00000000-0000-1000-8000-00805f9b34fb";
        protected string characteristicWriteUuid = "00000000-0000-1000-8000-00805f9b34fb";
        private string characteristicNotifyUuid = "00000000-0000-1000-8000-00805f9b34fb";
        /// <summary>
        /// Holds only the most recently armed response timeout, which is the one
        /// CancelNotificationTimeout can stop.
        /// </summary>
        private Timer notificationTimer;
        /// <summary>
        /// Passed to the first Connect from Execute; Retry reconnects with 0 instead.
        /// </summary>
        protected int MtuSize;
        public List<LockLog> LockLogs = new List<LockLog>();
        public abstract void MonitorLockForClosure();
        public Lock(ILog logger, ILockInfoCallback lockInfoCallback, LockInfo lockInfo, IDevice device, IBleAdapter bleAdapter, EventManager eventManager)
        {
            this.logger = logger;
            this.LockInfoCallback = lockInfoCallback;
            this.LockInfo = lockInfo;
            this.device = device;
            this.bleAdapter = bleAdapter;
            this.EventManager = eventManager;
            this.Strategy = new Strategy(device, LockInfo.LockType);
        }

        public bool HasBleDevice()
        {
            return bleDevice != null;
        }

        public bool IsConnected()
        {
            return bleDevice?.IsConnected() == true;
        }

        /// <summary>
        /// A value on the request overrides the strategy, e.g. a request value of 3 gives 3
        /// attempts while a null value falls back to Strategy.ReconnectAttempts.
        /// </summary>
        protected int ReconnectAttempts
        {
            get
            {
                if(Request.ReconnectAttempts != null) { return Request.ReconnectAttempts.GetValueOrDefault(0); }
                return Strategy.ReconnectAttempts;
            }
        }

        protected void CancelNotificationTimeout()
        {
            if(notificationTimer!=null)
            {
                notificationTimer.Stop();
                notificationTimer = null;
            }
        }

        /// <summary>
        /// Hook for subclasses; Execute calls it after Request is set and the characteristics
        /// reset, and before connecting.
        /// </summary>
        public virtual void RegisterLockCommands()
        {

        }

        public void ResetCharacteristics()
        {
            serviceUuid = defaultServiceUuid;
            characteristicWriteUuid = defaultCharacteristicWriteUuid;
            characteristicNotifyUuid = defaultCharacteristicNotifyUuid;
        }

        /// <summary>
        /// Because Execute first restores the defaults, an override made before Execute is lost;
        /// RegisterLockCommands runs late enough to set one.
        /// </summary>
        public void ResetCharacteristics(string serviceUuid, string characteristicWriteUuid, string characteristicNotifyUuid)
        {
            this.serviceUuid = serviceUuid;
            this.characteristicWriteUuid = characteristicWriteUuid;
            this.characteristicNotifyUuid = characteristicNotifyUuid;
        }

        /// <summary>
        /// Resets per-run state so a reused instance starts clean, then either starts the challenge
        /// on an already connected MLock or connects and waits for OnDeviceStateChanged.
        /// </summary>
        public virtual void Execute(LockOpenRequest request)
        {

            // In case this lock has been reused
            ResetCharacteristics();

            this.Request = request;

            RegisterLockCommands();

            IsOpen = false;
            UsingPrevKey = false;
            retryCount = 0;
            LockKey = lockOpenRequest.Key;
            LockOperation = LockOperation.Open;
            logger.Debug(TAG, $"Open lock {LockInfo.Id}");
            this.Result = request.Result;
            // An already connected MLock keeps its notification registration, so the connect and
            // register steps are skipped and the challenge is sent at once.
            if (LockInfo.IsMLock && IsConnected())
            {
                logger.Debug(TAG, $"Already Connected to MLock {LockInfo.Id}, request random number");
                SendCommand(new GetRandomNumberCommand(logger, Request, this).Build());
                return;
            }
            LockInfoCallback.OnLockStatus(LockOperation, LockStep.Connecting, "Open lock, connecting...");
            bleAdapter.Connect(this, LockInfo.DeviceInfo.Address, Strategy.PeripheralConnectionTimeout, MtuSize); //Connect to lock        
        }

        public virtual void Disconnect()
        {
            logger.Verbose(TAG, $"Disconnecting lock {LockInfo.Id}");
            messageId = string.Empty;
            LockOperation = LockOperation.Unknown;
            bleDevice?.Disconnect(true); //Turn off lock
        }

        /// <summary>
        /// Reconnects after Strategy.ReconnectDelay on a one-shot timer; it goes through bleDevice,
        /// so nothing happens if the adapter no longer resolves the address.
        /// </summary>
        protected void Retry()
        {
            retryCount++;
            var timer = new Timer(Strategy.ReconnectDelay);
            timer.Elapsed += (sender, e) =>
            {
                var m = $"Retry connect to lock {LockInfo.Id}, attempt {retryCount} of {ReconnectAttempts}";
                logger.Debug(TAG, m);
                LockInfoCallback.OnLockStatus(LockOperation, LockStep.Connecting, m);
                bleDevice?.Connect(this, Strategy.PeripheralConnectionTimeout, 0); //Connect to lock
            };
            timer.AutoReset = false;
            timer.Start();
        }

        public virtual void OnDeviceStateChanged(string address, BleDeviceState oldState, BleDeviceState state, string errorCode = null)
        {
            if (address != LockInfo.DeviceInfo.Address) //Disregard the event if it is not about our lock.
                return;

            logger.Debug(TAG, $"onDeviceStateChanged from {oldState} to {state}");
            // Any state change stops the pending response timeout, so a timeout cannot fire again
            // after the disconnect it caused.
            CancelNotificationTimeout();
            if (state == BleDeviceState.Ready)
            {
                // Assumes Result is a LockOpenResult during an open; otherwise LockOpenResult is
                // null here.
                if (LockOperation == LockOperation.Open)
                    LockOpenResult.AddDoorOpenStep(LockStep.Connecting);

                //Register to receive notifications.
                bleDevice?.RegisterNotify(serviceUuid, characteristicNotifyUuid);
            }
            else if(state == BleDeviceState.Disconnected && !IsOpen && LockOperation != LockOperation.Unknown && 
                !LockRebooting /*This flag is set true when resending lock commands due to lock reboot*/)
            {
                // A disconnect counts as a failure only while the door is not open, an operation
                // is active and no reboot is in progress; Disconnect sets LockOperation to Unknown
                // first, so deliberate disconnects never reach here.
                Result.LogBleError(errorCode);
                // With ReconnectAttempts 2, retryCount 0 and 1 each record an attempt count and
                // retry, and at 2 the lock gives up, giving three connection tries in total.
                if (retryCount < ReconnectAttempts)
                {
                    Result.ConnectionAttempts = retryCount + 1;
                    Retry();
                    return;
                }
                logger.Error(TAG, "Giving up connection attempts");
                int? doorId = (Request as LockOpenRequest)?.DoorId;
                EventManager?.AddDoorConnectFailureEvent(Request.LockId.GetValueOrDefault(0), doorId, "Unable to connect to lock", Result.BleErrors);
                // Open requests fail through LockOpenResult with its extra flag; other operations
                // fail through the plain Result.
                if((Request as LockOpenRequest) != null)
                {
                    LockOpenResult.Failed("Unable to connect to lock", true);
                    OnLockOperationResult(LockOpenResult, false);
                }
                else
                {
                    Result.Failed("Unable to connect to lock");
                    OnLockOperationResult(Result, false);
                }
            }
        }

        /// <summary>
        /// The arguments are not used; the delay is 200 * retryCount + 1 ms, e.g. 1 ms on the first
        /// connect and 401 ms after two retries.
        /// </summary>
        public virtual void OnNotificationEnabled(string serviceUuid, string characteristicUuid)
        {
            var timer = new Timer(200 * retryCount + 1);
            timer.Elapsed += (sender, e) =>
            {

                sendCommand_GetRandomNumber();
            };
            timer.AutoReset = false;
            timer.Start();
        }

       
        /// <summary>
        /// Returns at once; the write and the optional timeout run on separate one-shot timers, and
        /// disconnect=true drops the link right after the write.
        /// </summary>
        protected void SendMessage(LockStep lockStep, byte[] data, string service, string characteristic, int? delay = null, int? notificationTimeoutDelay = null, bool notificationTimeoutEnabled = true, bool disconnect = false)
        {
            messageId = Guid.NewGuid().ToString();
            var d = delay.GetValueOrDefault(Strategy.DefaultMessageDelay);
            // The timeout is measured from now and includes the send delay, e.g. delay 100 and
            // timeout 2000 arm a 2100 ms timer, leaving 2000 ms after the write.
            var notifTimeoutDelay = notificationTimeoutDelay.GetValueOrDefault(Strategy.DefaultNotificationResponseTimeout) + d;

            var t = new Timer(d);
            t.Elapsed += (sender, e) =>
            {
                LockInfoCallback.OnLockStatus(LockOperation, lockStep, "Sending Command");
                bleDevice?.Write(data, service, characteristic);
                if (disconnect) 
                    Disconnect();
            };
            t.AutoReset = false;
            t.Start();

            // Captured so the timeout can tell whether a later send or a disconnect has replaced
            // this message.
            var currentMessageId = messageId;

            if (notificationTimeoutEnabled)
            {
                notificationTimer = new Timer(notifTimeoutDelay);
                notificationTimer.Elapsed += (sender, e) => {
                    //If the messageId has changed, notification was received.
                    if (currentMessageId == messageId)
                    {
                        // Disconnects only if still Ready; the resulting Disconnected state goes
                        // through OnDeviceStateChanged and may trigger a retry.
                        if (bleDevice?.DeviceState == BleDeviceState.Ready)
                        {
                            logger.Error(TAG, $"No notification received for {lockStep} disconnecting : id= {currentMessageId}");
                            LockInfoCallback.OnLockStatus(LockOperation, lockStep, "Response not received, disconnecting");
                            bleDevice?.Disconnect(true); //No notification received in a timely manner.  Disconnect device.
                        }

                    }
                };
                notificationTimer.AutoReset = false;
                notificationTimer.Start();
            }
        }

        /// <summary>
        /// A null command is ignored; blank service or characteristic values on the command fall
        /// back to the current UUIDs, and the command decides whether a response timeout is armed.
        /// </summary>
        public void SendCommand(BleCommand bleCommand, int? delay = null)
        {
            if (bleCommand == null)
                return;
            var service = string.IsNullOrWhiteSpace(bleCommand.ServiceUuid) ? serviceUuid : bleCommand.ServiceUuid;
            var characteristic = string.IsNullOrWhiteSpace(bleCommand.CharacteristicUuid) ? characteristicWriteUuid : bleCommand.CharacteristicUuid;

            if (!string.IsNullOrWhiteSpace(bleCommand.Description))
                logger.Debug(TAG, "Sending command " + bleCommand.Description + " to service:characteristic " + service + ":" + characteristic);

            SendMessage(bleCommand.LockStep, bleCommand.Data, service, characteristic, delay,
                bleCommand.NotificationTimeoutDelay, bleCommand.NotificationExpected, bleCommand.Disconnect);
        }

        /// <summary>
        /// Dispatches on value[0], so value must hold at least one byte; returns true only for the
        /// key fallback and the start of a key change, and false for other statuses, which an
        /// override can act on.
        /// </summary>
        public virtual bool OnNotification(string serviceUuid, string characteristicUuid, byte [] value)
        {            
            CancelNotificationTimeout();
            var status = value[0];

            if (status == Consts.LOCK_RESULT_GETRANDOMNUMBER)
            {
                if (LockOperation == LockOperation.Open)
                    LockOpenResult.AddDoorOpenStep(LockStep.GetRandomNumber);
                // Skips the first two bytes and keeps up to ten, fewer if the response is shorter.
                RandomNumber = value.Skip(2).Take(10).ToArray();
                sendCommand_Signin();

            }

            else if (status == Consts.LOCK_RESULT_SIGNIN_FAIL)
            {
                // The fallback is tried once per run: UsingPrevKey blocks a second swap, and it
                // never runs after the door opened.
                if (IsOpen == false && UsingPrevKey == false)
                {
                    if (!string.IsNullOrWhiteSpace(lockOpenRequest?.NewKey))
                    {
                        logger.Debug(TAG, "Sign in failed - trying previous key");
                        this.LockKey = lockOpenRequest.NewKey;
                        this.UsingPrevKey = true;
                        // Clearing NewKey also keeps the sign-in success branch from starting a
                        // key change after the fallback.
                        lockOpenRequest.NewKey = null;
                        lockOpenRequest.NewKeyEncrypted = null;
                        // LockOperation stays Open, so this disconnect enters the retry path and
                        // the lock reconnects and signs in with the swapped key, using up one
                        // reconnect attempt; if none are left the run fails instead.
                        bleDevice?.Disconnect(true);
                        return true;
                    }
                }
                logger.Debug(TAG, "Sign in failed");
                // Set to Unknown before disconnecting so the resulting Disconnected event is not
                // treated as a failure to retry.
                LockOperation = LockOperation.Unknown;
                bleDevice?.Disconnect(true);
                if (LockOpenResult != null)
                {
                    LockOpenResult.Failed("Sign in failed", true);
                }
                else 
                {
                    Result.Failed("Sign in failed");
                }
                OnLockOperationResult(Result, false);
            }
            else if (status == Consts.LOCK_RESULT_SIGNIN_OK && !UsingPrevKey && lockOpenRequest != null && !string.IsNullOrWhiteSpace(lockOpenRequest.NewKey))
            {
                // Reached only when sign-in used the request's Key and a NewKey is waiting.
                EventManager?.AddAccessKeyChangeInitiatedEvent(lockOpenRequest.LockId.Value);
                sendCommand_ChangeKey();
                return true;
            }
            else if (status == Consts.LOCK_RESULT_SIGNIN_OK && UsingPrevKey)
            {
                // Sign-in succeeded only with the swapped key, so the lock already held it.
                LockOpenResult.LockKeyChangeResult = LockKeyChangeResult.AlreadyChanged;
            }
            else if (status == Consts.LOCK_RESULT_CHANGEKEY || status == Consts.LOCK_RESULT_CHANGEKEY_FAILED)
            {
                ProcessKeyChangeResult(value);
            }
            else if (IsOpen == false && status == Consts.LOCK_RESULT_UNLOCKED)
            {
                // The IsOpen check records the unlock once, and IsOpen also keeps a later
                // disconnect from counting as a failure.
                IsOpen = true;
                logger.Debug(TAG, "Door Unlocked");
                var hasBatteryInfo = LockInfo.LockCapabilities.Contains(LockCapabilities.BatteryLevelVoltageAvailable);
                LockOpenResult.Success(value, hasBatteryInfo, LockInfo.IsMLock);
                EventManager?.AddDoorUnlockedEvent(LockInfo.Id, lockOpenRequest.DoorId, LockOpenResult, LockInfo.FirmwareVersion.ToString(), LockInfo.DeviceInfo.Rssi); //Add event registry
                LockInfoCallback.OnLockOpenResult(LockOpenResult);
            }
            else if (status == Consts.LOCK_RESULT_GET_LOGS_COMPLETE)
            {
                // Reports whatever LockLogs holds; it is cleared at the start of each
                // sendCommand_GetLogs.
                EventManager?.AddLockLogs(LockInfo.Id, lockOpenRequest.DoorId, LockLogs.Select(x => x.rawData).ToArray());
                LockInfoCallback.OnLogsRetrieved(LockInfo.Id, LockLogs);
            }
            
            return false;
        }

        /// <summary>
        /// On success the ChangedEvent receives the key before it is replaced by NewKey; on failure
        /// resetLockOpen is forwarded to Failed and the operation is marked Unknown.
        /// </summary>
        protected void ProcessKeyChangeResult(byte[] value, bool resetLockOpen = true)
        {
            var status = value[0];
            if (status == Consts.LOCK_RESULT_CHANGEKEY) //Key Change Successfull!
            {
                logger.Debug(TAG, "Key Changed");
                EventManager?.AddAccessKeyChangedEvent(lockOpenRequest.LockId.Value, lockOpenRequest.Key);
                LockOpenResult.LockKeyChangeResult = LockKeyChangeResult.Ok;
                lockOpenRequest.Key = lockOpenRequest.NewKey;
                lockOpenRequest.NewKey = null;
                lockOpenRequest.NewKeyEncrypted = null;
            }
            else if (status == Consts.LOCK_RESULT_CHANGEKEY_FAILED)
            {
                logger.Debug(TAG, "Key Change Failed");
                EventManager?.AddAccessKeyChangeFailedEvent(lockOpenRequest.LockId.Value);
                LockOpenResult.Failed("Key change failed", resetLockOpen);
                LockOpenResult.LockKeyChangeResult = LockKeyChangeResult.Failed;
                LockInfoCallback.OnLockOpenResult(LockOpenResult);
                LockOperation = LockOperation.Unknown;
            }
        }
        
        /// <summary>
        /// Decodes LockKey two hex digits at a time, e.g. "0A1B" gives {0x0A, 0x1B}; an odd-length
        /// key throws on the last Substring. The HMAC-SHA1 of RandomNumber is 20 bytes, cut to 16.
        /// </summary>
        public byte[] CreateHashKey()
        {
            var binaryKey = Enumerable.Range(0, LockKey.Length)
             .Where(x => x % 2 == 0)
             .Select(x => Convert.ToByte(LockKey.Substring(x, 2), 16))
             .ToArray();

            byte[] hash = new byte[0];
            using (HMACSHA1 crypt = new HMACSHA1(binaryKey))
            {
                hash = crypt.ComputeHash(RandomNumber);
                hash = hash.Take(16).ToArray();
            }
            return hash;
        }

        /// <summary>
        /// Open requests never disconnect here, and members of a custom operation disconnect only
        /// on the last one.
        /// </summary>
        public void LockOperationCompleted()
        {
            if (Request.LockOperation == LockOperation.Open)
                return;

            if (Request.IsMemberOfCustomOperation)
            {
                // Throws if IsLastCustomOperation is null for a request that is a member of a
                // custom operation.
                if (!Request.IsLastCustomOperation.Value) { return; }
            }

            Disconnect();
        }

        protected void sendCommand_GetRandomNumber()
        {
            logger.Debug(TAG, "Get Random Number");
            SendMessage(LockStep.GetRandomNumber, new byte[] { Consts.LOCK_COMMAND_GETRANDOMNUMBER }, serviceUuid, characteristicWriteUuid);
        }

        private void sendCommand_Signin()
        {
            logger.Debug(TAG, "Sign in");
            this.Result.SignInAttempts += 1;
            // The payload is the user id bytes followed by the 16-byte hash; each call counts one
            // sign-in attempt.
            var message = ByteArrayBuilder.Create().Append(LockUtils.GetBytes(Request.UserId)).Append(CreateHashKey());
            SendMessage(LockStep.SignIn, message.ToArray(), serviceUuid, characteristicWriteUuid);
        }

        protected void sendCommand_ChangeKey()
        {
            logger.Debug(TAG, "Change Key");
            //Parse Hex -> Binary Encoded Bytes
            var bytes = Enumerable.Range(0, lockOpenRequest.NewKeyEncrypted.Length)
               .Where(x => x % 2 == 0)
               .Select(x => Convert.ToByte(lockOpenRequest.NewKeyEncrypted.Substring(x, 2), 16))
               .ToArray();
            // The command byte followed by NewKeyEncrypted decoded from hex the same way as in
            // CreateHashKey.
            var message = ByteArrayBuilder.Create().Append(Consts.LOCK_COMMAND_CHANGEKEY).Append(bytes);
            SendMessage(LockStep.ChangeKey, message.ToArray(), serviceUuid, characteristicWriteUuid);
        }

        protected void sendCommand_OpenDoor()
        {
            var message = ByteArrayBuilder.Create().Append(Consts.LOCK_COMMAND_OPEN);
            logger.Debug(TAG, "Open Door");
            if (LockInfo.LockCapabilities.Contains(LockCapabilities.LockSession))
            {
                // The timeout is appended only when the lock has the LockSession capability and
                // the request sets one; the cast drops fractional seconds.
                if(lockOpenRequest.LockSessionTimeout.HasValue)
                {
                    ushort lockSessionTimeoutInSeconds = (ushort)(lockOpenRequest.LockSessionTimeout.Value.TotalSeconds);
                    logger.Debug(TAG, $"  WITH Lock Session Timeout: {lockSessionTimeoutInSeconds} seconds.");
                    message.AppendInt(lockSessionTimeoutInSeconds);
                }
            }

            SendMessage(LockStep.OpenDoor, message.ToArray(), serviceUuid, characteristicWriteUuid);
        }

        /// <summary>
        /// Returns false when there is nothing to request. Example: start 10 and end 100 gives 20
        /// logs from 10, start 10 and end 15 gives 5, and start 50 with end 45 restarts at 45 - 20
        /// = 25 and asks for 20.
        /// </summary>
        protected bool sendCommand_GetLogs(byte logTypeCmd)
        {
            LockLogs.Clear();

            var startId = lockOpenRequest.LastKnownLogId;
            var endId = LockOpenResult.CurrentLogId;

            if (startId < 0)
            {
                return false; //Don't get logs data
            }
            if (startId == endId)
            {
                return false;
            }
            if (startId > endId)
            {
                // A start beyond the lock's current id moves back to the last MAXLOGS entries,
                // clamped at 0.
                startId = endId - MAXLOGS;
                if (startId < 0)
                {
                    startId = 0;
                }
            }

            //Offset our log count to pull MAXLOGS or rest of logs
            short logCount = (short)Math.Min(endId - startId, MAXLOGS);

            logger.Debug(TAG, $"Get Logs from {startId} to {startId + logCount}");
            var message = ByteArrayBuilder.Create()
                .Append(logTypeCmd)
                .Append(LockUtils.GetBytes(startId))
                .Append(LockUtils.GetBytes(logCount));
           
            // Uses the strategy's log timeout in place of the default response timeout.
            SendMessage(LockStep.GetLogs, message.ToArray(), serviceUuid, characteristicWriteUuid, null, Strategy.LogNotificationResponseTimeout);

            return true;
        }

        /// <summary>
        /// Responsible for relaying the Lock operation result to the caller,
        /// disconnecting from the lock when requested.
        /// </summary>
        /// <param name="lockOperationResult">Open, Close, other</param>
        /// <param name="disconnect"></param>
        public virtual void OnLockOperationResult(LockOperationResult lockOperationResult, bool disconnect = false)
        {
            //LockOpenResult
            if (lockOperationResult is LockOpenResult)
            {
                // Open results reach the callback before any disconnect.
                LockInfoCallback.OnLockOpenResult(lockOperationResult as LockOpenResult);
                if (disconnect)
                    Disconnect();
            }
            //LockOperationResult
            else
            { 
                // Other results run LockOperationCompleted before the callback, which may skip
                // disconnecting for custom operations that are not the last.
                if (disconnect)
                    LockOperationCompleted();

                LockInfoCallback.OnLockOperationResult(lockOperationResult);
                
            }
        }

        /// <summary>
        /// These relays let code holding the lock report through the same ILockInfoCallback without
        /// access to the protected field.
        /// </summary>
        public void OnLockClosed(long lockId, string reason)
        {
            LockInfoCallback.OnLockClosed(lockId,reason);
            
        }

        public void OnSecondaryLockStatus(SecondaryLockStatusResult secondaryLockStatusResult)
        {
            LockInfoCallback.OnSecondaryLockStatus(secondaryLockStatusResult);
        }

        public void OnLockStatus(LockOperation lockOperation, LockStep lockStep, string message)
        {
            LockInfoCallback.OnLockStatus(lockOperation, lockStep, message);
        }

        public void OnLogsRetrieved(int lockId, IEnumerable<LockLog> logs)
        {
            LockInfoCallback.OnLogsRetrieved(lockId, logs);
        }
  
    }
}
