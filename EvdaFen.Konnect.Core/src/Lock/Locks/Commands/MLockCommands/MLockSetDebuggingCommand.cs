using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    /// <summary>
    /// Turns the controller's debug output on (1) or off (0).
    /// </summary>
    public class MLockSetDebuggingCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockSetDebuggingCommand).Name;
        private readonly ILog logger;
        private readonly MLockSetDebuggingRequest request;
        private readonly Lock @lock;

        /// <summary>
        /// The request must be an MLockSetDebuggingRequest; any other type leaves the field null
        /// and Build throws.
        /// </summary>
        public MLockSetDebuggingCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockSetDebuggingRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            logger.Debug(TAG, $"Set MLock debugging {(request.Enabled ? "on" : "off")}");
            // The payload is two bytes: the toggle command, then 1 for on or 0 for off.
            return new BleCommand
            {
                LockStep = LockStep.MLockSetDebugging,
                Data = new[] { Consts.MLOCK_COMMAND_DEBUG_TOGGLE, (byte)(request.Enabled ? 1 : 0) }
            };
        }

        /// <summary>
        /// Returns false for a reply that isn't this command's, or while the lock runs another
        /// request type. data must hold at least one byte.
        /// </summary>
        public bool Handle(byte[] data)
        {
            if (data[0] != Consts.MLOCK_RESULT_DEBUG_TOGGLE || !(@lock.Request is MLockSetDebuggingRequest))
            {
                return false;
            }

            logger.Debug(TAG, "MLock Debugging Set");
            @lock.Result.Success();
            @lock.OnLockOperationResult(@lock.Result, true);
            return true;
        }
    }
}
