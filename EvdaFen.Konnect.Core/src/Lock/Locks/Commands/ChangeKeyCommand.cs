/*
 * Replaces a lock's access key during an open sequence and moves the sequence on. Build reads the
 * new key from the LockOpenRequest as a hex string and sends it after the change-key command code.
 * Handle accepts either the success or the failure reply, lets ProcessKeyChangeResult record the
 * outcome and update the request, and then sends the next step. The request must be a
 * LockOpenRequest and the Lock an EleLock2, since both are cast without checks.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;
using System;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
    public class ChangeKeyCommand : ILockCommand
    {
        private static readonly string TAG = typeof(ChangeKeyCommand).Name;

        private ILog logger;
        private LockOperationRequest request;
        private Lock lck;

        public ChangeKeyCommand(ILog logger, LockOperationRequest request, Lock lck)
        {
            this.logger = logger;
            this.request = request;
            this.lck = lck;
        }

        public BleCommand Build()
        {
            this.logger.Debug(TAG, "Change Key");

            LockOpenRequest lockOpenRequest = this.request as LockOpenRequest;

            // Hex pairs become bytes, so "1A2B" yields {0x1A, 0x2B}.
            byte[] newKey = Enumerable.Range(0, lockOpenRequest.NewKeyEncrypted.Length)
             .Where(x => x % 2 == 0)
             .Select(x => Convert.ToByte(lockOpenRequest.NewKeyEncrypted.Substring(x, 2), 16))
             .ToArray();

            // Command to change key
            ByteArrayBuilder bab = ByteArrayBuilder.Create().Append(Consts.LOCK_COMMAND_CHANGEKEY).Append(newKey);


            BleCommand command = new BleCommand
            {
                LockStep = LockStep.ChangeKey,
                Data = bab.ToArray()
            };

            return command;
        }

        public bool Handle(byte[] data)
        {
            bool handled = false;
            byte resultCode = data[0];

            // Success and failure both continue the sequence: the outcome is recorded first, then
            // the next command is chosen the same way for either code.
            if (resultCode == Consts.LOCK_RESULT_CHANGEKEY || resultCode == Consts.LOCK_RESULT_CHANGEKEY_FAILED)
            {
                LockOpenRequest lockOpenRequest = (LockOpenRequest)this.request;

                this.ProcessKeyChangeResult(data);

                BleCommand command = null;

                // Secondary Key?
                if (!string.IsNullOrWhiteSpace(lockOpenRequest.SecondaryEncryptedKey))
                {
                    // A pending secondary key comes first. Otherwise a null SecondaryLockCount
                    // counts as one secondary lock, so its status is read unless the count is
                    // known to be zero. With no secondary lock, logs follow, or closure monitoring
                    // when GetLogsCommand builds nothing.
                    command = new AddSecondaryKeyCommand(this.logger, this.request, this.lck).Build();
                }
                else
                {
                    // Secondary lock exists?
                    if ((((EleLock2)this.lck).SecondaryLockCount ?? 1) > 0)
                    {
                        command = new GetSecondaryLockStatusExtendedCommand(this.logger, this.request, this.lck).Build();
                    }
                    else
                    {
                        command = new GetLogsCommand(this.logger, this.request, this.lck).Build();
                        if (command == null)
                        {
                            this.lck.MonitorLockForClosure();
                        }
                    }
                }

                handled = true;
                if (command != null)
                {
                    this.lck.SendCommand(command);
                }
            }

            return handled;
        }

        private void ProcessKeyChangeResult(byte[] value)
        {
            LockOpenRequest lockOpenRequest = (LockOpenRequest)this.request;
            byte resultCode = value[0];
            if (resultCode == Consts.LOCK_RESULT_CHANGEKEY)
            {
                this.logger.Debug(TAG, "Key Changed");
                // The key-changed event is recorded with the old key, before the request's Key is
                // swapped for NewKey below. Clearing NewKey and NewKeyEncrypted afterwards leaves
                // later steps that read the request with only the new key.
                this.lck.EventManager?.AddAccessKeyChangedEvent((int)lockOpenRequest.LockId, lockOpenRequest.Key);

                this.lck.LockOpenResult.LockKeyChangeResult = LockKeyChangeResult.Ok;

                lockOpenRequest.Key = lockOpenRequest.NewKey;
                lockOpenRequest.NewKey = null;
                lockOpenRequest.NewKeyEncrypted = null;
            }
            else if (resultCode == Consts.LOCK_RESULT_CHANGEKEY_FAILED)
            {
                this.logger.Debug(TAG, "Key Change Failed");
                this.lck.EventManager?.AddAccessKeyChangeFailedEvent((int)lockOpenRequest.LockId);
                this.lck.LockOpenResult.Failed("Key change failed", false);
                this.lck.LockOpenResult.LockKeyChangeResult = LockKeyChangeResult.Failed;

                // On failure the result is reported with false and the Lock's operation is reset
                // to Unknown; Handle then still picks and sends the next step.
                this.lck.OnLockOperationResult(this.lck.LockOpenResult, false);
                this.lck.LockOperation = LockOperation.Unknown;
            }
        }
    }
}
