using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    /// <summary>
    /// Writes the controller's configuration byte (MLockConfig) with the requested mode, keeping
    /// the address offset the controller advertises.
    /// </summary>
    public class MLockSetModeCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockSetModeCommand).Name;
        private readonly ILog logger;
        private readonly MLockSetModeRequest request;
        private readonly Lock @lock;

        public MLockSetModeCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockSetModeRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            // The third manufacturer-data byte is read as the current config, so the advertisement
            // must hold at least three bytes.
            var current = new MLockConfig(@lock.LockInfo.DeviceInfo.ManufacturerData[2]);
            // Only the mode changes; the advertised address offset is written back unchanged.
            var config = new MLockConfig(request.MLockMode, current.AddressOffset);
            logger.Debug(TAG, $"Set MLock mode {request.MLockMode}");

            return new BleCommand
            {
                LockStep = LockStep.MLockSetMode,
                Data = new[] { Consts.MLOCK_COMMAND_SET_MODE, config.Value }
            };
        }

        /// <summary>
        /// Returns false for other replies or other request types. data must hold at least one
        /// byte.
        /// </summary>
        public bool Handle(byte[] data)
        {
            if (data[0] != Consts.MLOCK_RESULT_SET_MODE || !(@lock.Request is MLockSetModeRequest))
            {
                return false;
            }

            logger.Debug(TAG, "MLock Mode Set");
            @lock.Result.Success();
            @lock.OnLockOperationResult(@lock.Result, true);
            return true;
        }
    }
}
