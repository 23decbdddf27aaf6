/*
 * Sends the one-byte open service door command to an MLock hub and completes the operation when
 * the hub's matching result notification arrives. Build carries no request data. Handle marks the
 * lock's Result as successful, reports it with true and returns true only for that result code.
 * Any other notification is left unhandled.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    public class MLockOpenServiceDoorCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockOpenServiceDoorCommand).Name;
        private readonly ILog logger;
        private readonly MLockOpenServiceDoorRequest request;
        private readonly Lock @lock;


        public MLockOpenServiceDoorCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockOpenServiceDoorRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            return new BleCommand
            {
                LockStep = LockStep.MLockOpenServiceDoor,
                Data = new byte[] { Consts.MLOCK_COMMAND_OPENSERVICEDOOR }
            };
        }

        /// <summary>
        /// Returns false for any other first byte and leaves the Result untouched.
        /// </summary>
        public bool Handle(byte[] data)
        {
            var handled = false;
            if (data[0] == Consts.MLOCK_RESULT_OPENSERVICEDOOR)
            {
                @lock.Result.Success();
                logger.Debug(TAG, "Service Door Opened");
                // Any notification with the service door result counts as success; no status byte
                // is checked.
                @lock.OnLockOperationResult(@lock.Result, true);
                handled = true;
            }
            return handled;
        }
    }
}
