/*
 * Builds the command that changes one or all secondary keys after a grace period, and turns the
 * lock's complete or failed reply into the operation result. Both outcomes finish the operation
 * through OnLockOperationResult with true. ExtendedSignInCommand builds this command after a
 * successful sign-in for ModifySecondaryKey requests.
 */
using System;
using System.Linq;

using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
    public class ModifySecondaryKeyCommand : ILockCommand
    {
        private ILog logger;
        private LockOperationRequest request;
        private global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock;

        private static readonly string TAG = typeof(ModifySecondaryKeyCommand).Name;

        public ModifySecondaryKeyCommand(ILog logger, LockOperationRequest request, global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock)
        {
            this.logger = logger;
            this.request = request;
            this.@lock = @lock;
        }

        public bool Handle(byte[] data)
        {
            var commandIndex = data[0];
            var handled = false;

            // Checks the lock's current request rather than the one given to the constructor; for
            // any other request type every reply is left unhandled.
            if (@lock.Request is ModifySecondaryKeyRequest)
            {
                if (commandIndex == Consts.LOCK_RESULT_MODIFY_SECONDARYKEY_COMPLETE)
                {
                    logger.Debug(TAG, "Secondary Key(s) modified");
                    handled = true;

                     @lock.Result.Success();
                     @lock.OnLockOperationResult(@lock.Result, true);
                }
                else if (commandIndex == Consts.LOCK_RESULT_MODIFY_SECONDARYKEY_FAILED)
                {
                    logger.Debug(TAG, "Unable to modify secondary key(s)");
                    handled = true;
                    @lock.Result.Failed("Modify Secondary Key(s) Failed");
                    @lock.OnLockOperationResult(@lock.Result, true);
                }
            }

            return handled;
        }

        public BleCommand Build()
        {
            // Requires a ModifySecondaryKeyRequest; slot 0 targets all secondary keys.
            var modifySecondaryKeyRequest = request as ModifySecondaryKeyRequest;
            var slot = modifySecondaryKeyRequest.Slot;
            // A missing grace period is sent as 0 seconds, and fractional seconds are rounded by
            // Convert.ToInt32.
            var gracePeriodSecs = modifySecondaryKeyRequest.GracePeriod.GetValueOrDefault(TimeSpan.FromSeconds(0)).TotalSeconds;
            string action = slot == 0 ? "Modify ALL secondary keys" : $"Modify secondary key {slot}";
            logger.Debug(TAG, $"{action} in {gracePeriodSecs} second(s), mode: {ModeDescription}");
            // The payload is the command byte, the slot, the grace seconds from LockUtils.GetBytes
            // and then the mode value.
            var data = ByteArrayBuilder.Create()
                .Append(Consts.LOCK_COMMAND_MODIFY_SECONDARYKEY)
                .Append((int) slot)
                .Append(LockUtils.GetBytes(Convert.ToInt32(gracePeriodSecs)))
                .Append((int) modifySecondaryKeyRequest.Mode)
                .Build();

            return new BleCommand
            {
                LockStep = LockStep.ModifySecondaryKey,
                Data = data.ToArray()
            };
        }

        /// <summary>
        /// Uses the constructor's request when it is a ModifySecondaryKeyRequest and falls back to
        /// the lock's current request otherwise.
        /// </summary>
        public string ModeDescription =>
            ((request as ModifySecondaryKeyRequest) ?? @lock.Request as ModifySecondaryKeyRequest).Mode.ToString();
    }
}
