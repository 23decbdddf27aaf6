using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    /// <summary>
    /// Tells a controller (firmware up to 10.1.2) how many lockers are chained to it. The reply's
    /// second byte is 1 on success.
    /// </summary>
    public class MLockSetLockerCountCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockSetLockerCountCommand).Name;
        private readonly ILog logger;
        private readonly MLockSetLockerCountRequest request;
        private readonly Lock @lock;

        public MLockSetLockerCountCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockSetLockerCountRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            logger.Debug(TAG, $"Set MLock locker count to {request.LockerCount}");
            // The count is cast to a byte, so only 0 to 255 fit; 300 would be sent as 44.
            return new BleCommand
            {
                LockStep = LockStep.MLockSetLockerCount,
                Data = new[] { Consts.MLOCK_COMMAND_SET_LOCKER_COUNT, (byte)request.LockerCount }
            };
        }

        public bool Handle(byte[] data)
        {
            // data must hold at least one byte. Another command's reply, or one arriving during
            // another request type, returns false.
            if (data[0] != Consts.MLOCK_RESULT_SET_LOCKER_COUNT || !(@lock.Request is MLockSetLockerCountRequest))
            {
                return false;
            }

            // A one-byte reply counts as success. Any second byte other than 1 is a failure, and
            // its value goes into the message.
            if (data.Length < 2 || data[1] == 1)
            {
                logger.Debug(TAG, "MLock Locker Count Set");
                @lock.Result.Success();
            }
            else
            {
                @lock.Result.Failed($"Set Locker Count Failed: {data[1]}");
                logger.Error(TAG, @lock.Result.ErrorMessage);
            }

            @lock.OnLockOperationResult(@lock.Result, true);
            return true;
        }
    }
}
