/*
 * Unlocks a door with the extended open command, then chains the follow-up step that the open
 * request calls for. Build appends the command byte, a 1 when the lock reports battery voltage,
 * and the session timeout in seconds when sessions are supported and one is given. Handle reads
 * the lock's current request, not the one passed to the constructor. It stores the parsed open
 * result, records an unlock event, and reports the result. Unless the custom operation index is 0,
 * it picks the next command in order: key change, secondary key, secondary lock status, then logs.
 * A failed unlock code ends the operation as failed.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;
using System;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
    public class UnlockedExtendedCommand : ILockCommand
    {
        private static readonly string TAG = typeof(UnlockedExtendedCommand).Name;
        private readonly ILog logger;
        private readonly LockOperationRequest request;
        private readonly Lock @lock;

        public UnlockedExtendedCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            var builder = ByteArrayBuilder.Create()
                .Append(Consts.LOCK_COMMAND_OPEN_EXTENDED);

            if (@lock.LockInfo.LockCapabilities.Contains(LockCapabilities.BatteryLevelVoltageAvailable))
            {
                builder.Append(1);
            }

            var openRequest = @lock.Request as LockOpenRequest;

            // The timeout is added only if both the capability and an open request are present. If
            // the request has no timeout, the frame ends after the optional battery byte.
            if (@lock.LockInfo.LockCapabilities.Contains(LockCapabilities.LockSession) && openRequest != null)
            {
                if (openRequest.LockSessionTimeout != null)
                {
                    builder.AppendInt((ushort)openRequest.LockSessionTimeout?.TotalSeconds);
                }
            }

            return new BleCommand
            {
                LockStep = LockStep.OpenDoor,
                Data = builder.Build()
            };
        }

        public bool Handle(byte[] data)
        {
            var handled = false;

            var result = data[0];
            var openRequest = @lock.Request as LockOpenRequest;
            // Replies are claimed only while the lock is running an open request.
            if (openRequest == null)
            {
                return false;
            }

            if (result == Consts.LOCK_RESULT_UNLOCKED_EXTENDED)
            {
                BleCommand command = null;

                @lock.IsOpen = true;
                logger.Debug(TAG, "Door Unlocked");
                var isBatteryAvailable = @lock.LockInfo.LockCapabilities.Contains(LockCapabilities.BatteryLevelVoltageAvailable);
                // The battery flag and the M-lock flag tell the result how to parse the extended
                // reply bytes.
                @lock.LockOpenResult.Success_Extended(data, isBatteryAvailable, @lock.LockInfo.IsMLock);
                @lock.EventManager?.AddDoorUnlockedEvent(@lock.LockInfo.Id, openRequest.DoorId, @lock.LockOpenResult, @lock.LockInfo.FirmwareVersion.ToString(), @lock.LockInfo.DeviceInfo.Rssi, @lock.LockOpenResult.Temperature);
                @lock.OnLockOperationResult(@lock.LockOpenResult, false);

                // An index of 0 ends the flow once the unlock is reported, and no follow-up
                // command is sent.
                if (openRequest.CustomOperationIndex == 0)
                {
                    return true;
                }

                // Value throws if the parsed result has no secondary lock count. The count is also
                // stored on the lock, which is cast to EleLock2.
                var numOfSecondaryLocks = @lock.LockOpenResult.SecondaryLockCount.Value;
                (@lock as EleLock2).SecondaryLockCount = (int)numOfSecondaryLocks;
                logger.Debug(TAG, $"# of secondary locks {numOfSecondaryLocks}");

                // A new key is sent only when the unlock did not use the previous key. This check
                // comes before the secondary key, which comes before the secondary lock status.
                if (!@lock.UsingPrevKey && !string.IsNullOrWhiteSpace(openRequest.NewKey))
                {
                    @lock.EventManager?.AddAccessKeyChangeInitiatedEvent(openRequest.LockId.Value);
                    command = new ChangeKeyCommand(logger, request, @lock).Build();
                }
                else if (!string.IsNullOrWhiteSpace(openRequest.SecondaryEncryptedKey))
                {
                    command = new AddSecondaryKeyCommand(logger, request, @lock).Build();
                }
                else if (numOfSecondaryLocks > 0)
                {
                    command = new GetSecondaryLockStatusExtendedCommand(logger, request, @lock).Build();
                }
                else
                {
                    command = new GetLogsCommand(logger, request, @lock).Build();
                    // If GetLogsCommand has nothing to send, the lock is watched for closure
                    // instead, and nothing is sent here.
                    if (command == null)
                    {
                        @lock.MonitorLockForClosure();
                    }
                }

                handled = true;

                if (command != null)
                {
                    @lock.SendCommand(command);
                }
            }
            else if (result == Consts.LOCK_RESULT_UNLOCK_FAILED)
            {
                handled = true;
                // data[1] holds the lock's failure code, which is only logged and placed in the
                // failure message.
                var code = data[1];
                logger.Warn(TAG, $"Door FAILED to unlock, code: {code}");
                @lock.LockOpenResult.Failed($"Door Failed to Open, code: {code}", true);
                @lock.OnLockOperationResult(@lock.LockOpenResult, true);
            }

            return handled;
        }
    }
}
