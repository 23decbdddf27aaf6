/*
 * Builds and handles the lock command that stores an encrypted secondary key in a slot, either as
 * one step of an open sequence or as a standalone add-key operation. Build turns the request's hex
 * key string into bytes and frames them with the command code and slot. Handle reads the lock's
 * reply code, reports success or failure through the shared Lock and, for open sequences, picks
 * and sends the next command. The request's LockOperation decides which request type Build reads
 * and which result object Handle uses, so both methods must see the same request.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using System;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
    public class AddSecondaryKeyCommand : ILockCommand
    {
        private static readonly string TAG = typeof(AddSecondaryKeyCommand).Name;

        private ILog logger;
        private LockOperationRequest request;
        private Lock lck;

        public AddSecondaryKeyCommand(ILog logger, LockOperationRequest request, Lock lck)
        {
            this.logger = logger;
            this.request = request;
            this.lck = lck;
        }

        public bool Handle(byte[] data)
        {
            // The first notification byte is the result code; on a success reply the second byte
            // is the slot the lock used.
            byte resultCode = data[0];
            bool handled = false;

            if (resultCode == Consts.LOCK_RESULT_ADD_SECONDARYKEY_COMPLETE)
            {
                short slot = data[1];

                this.logger.Debug(TAG, string.Format("Secondary Key Added to slot: {0}", slot));
                handled = true;

                // Only continue with next operation if was part of a Lock Open Request
                if (this.request.LockOperation == LockOperation.Open)
                {
                    // LockOpenRequest only available if this is an open operation (not add key)
                    AddSecondaryKeyResult addSecondaryKeyResult = new AddSecondaryKeyResult(this.request);
                    // An open sequence gets its own AddSecondaryKeyResult built from the request,
                    // reports it without ending the sequence, and then moves on to the next open
                    // step.
                    addSecondaryKeyResult.Success(slot);
                    this.lck.OnLockOperationResult(addSecondaryKeyResult);
                    this.ProcessNextOpenCommand();
                }
                else
                {
                    // Standalone Add Key Request
                    (this.lck.Result as AddSecondaryKeyResult).Success(slot);
                    // A standalone add reuses the Lock's current Result, which must be an
                    // AddSecondaryKeyResult, or the cast yields null and Success throws.
                    this.lck.OnLockOperationResult(this.lck.Result, true);
                }
            }
            else if (resultCode == Consts.LOCK_RESULT_ADD_SECONDARYKEY_FAILED)
            {
                this.logger.Debug(TAG, "Unable to add secondary key");
                handled = true;

                // Failure is recorded on whatever Result the Lock currently holds, for both open
                // and standalone requests; an open sequence still continues to its next step
                // afterwards.
                this.lck.Result.Failed("Add Secondary Key Failed");

                this.lck.OnLockOperationResult(this.lck.Result);

                // Only continue with next operation if was part of a Lock Open Request
                if (this.request.LockOperation == LockOperation.Open)
                {
                    this.ProcessNextOpenCommand();
                }
                else
                {
                    // Standalone Add Key Request
                    this.lck.LockOperationCompleted();
                }
            }

            // Any other result code leaves handled false, so this command does not act on the
            // notification.
            return handled;
        }

        /// <summary>
        /// Picks the step after the key add, and the Lock must be an EleLock2 for the cast. A null
        /// SecondaryLockCount counts as one, so the secondary lock status is queried unless the
        /// count is known to be zero. Otherwise logs are fetched, and when GetLogsCommand builds
        /// nothing the Lock starts watching for closure instead of sending.
        /// </summary>
        private void ProcessNextOpenCommand()
        {
            BleCommand command = null;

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

            if (command != null)
            {
                this.lck.SendCommand(command);
            }
        }

        public BleCommand Build()
        {
            string encyptedSecondaryKey;
            short slot;

            // An open request carries the key as SecondaryEncryptedKey; any other operation is
            // read as an AddSecondaryKeyRequest. A missing slot becomes 0, which is logged as
            // AUTO.
            if (this.request.LockOperation == LockOperation.Open)
            {
                LockOpenRequest openRequest = this.request as LockOpenRequest;
                encyptedSecondaryKey = openRequest.SecondaryEncryptedKey;
                slot = openRequest.SecondaryKeySlot ?? 0;
            }
            else
            {
                AddSecondaryKeyRequest addKeyRequest = this.request as AddSecondaryKeyRequest;
                encyptedSecondaryKey = addKeyRequest.EncryptedKey;
                slot = addKeyRequest.Slot ?? 0;
            }

            var sslot = (slot == 0) ? "AUTO" : slot.ToString();
            this.logger.Debug(TAG, "Add secondary key to slot: " + sslot);

            // Each pair of hex characters becomes one byte, so "0AFF" gives {0x0A, 0xFF}; an
            // odd-length string makes Substring throw on its last character.
            byte[] keyBytes = Enumerable.Range(0, encyptedSecondaryKey.Length)
             .Where(x => x % 2 == 0)
             .Select(x => Convert.ToByte(encyptedSecondaryKey.Substring(x, 2), 16))
             .ToArray();

            // Command to add secondary key
            ByteArrayBuilder bab = ByteArrayBuilder.Create().
                Append(Consts.LOCK_COMMAND_ADD_SECONDARYKEY).
                Append(keyBytes).
                Append(slot);

            BleCommand command = new BleCommand
            {
                LockStep = LockStep.AddSecondaryKey,
                Data = bab.ToArray(),
            };

            return command;
        }

    }
}
