/*
 * Writes custom data to the lock: the set-custom-data command byte followed by the bytes taken
 * from the request's CustomData. The confirmation reply is handled only when the request is an
 * UpdateCustomDataRequest. The lock then marks the operation completed and reports success.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
    public class SetCustomDataCommand : ILockCommand
    {
        private static readonly string TAG = typeof(SetCustomDataCommand).Name;
        private readonly ILog logger;
        private readonly LockOperationRequest request;
        private readonly Lock @lock;

        public SetCustomDataCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            var data = request.CustomData.GetData();

            logger.Debug(TAG, $"Set Custom Data to {data.ToCsv()}");

            var builder = ByteArrayBuilder.Create()
                .Append(Consts.LOCK_COMMAND_SET_CUSTOMDATA)
                .Append(data);



            return new BleCommand
            {
                LockStep = LockStep.SetCustomData,
                Data = builder.ToArray()
            };
        }

        public bool Handle(byte[] data)
        {
            var result = data[0];
            var handled = false;
            // A matching result code with another request type is not claimed, so the reply is
            // left unhandled.
            if (result == Consts.LOCK_RESULT_SET_CUSTOMDATA && request is UpdateCustomDataRequest)
            {
                logger.Debug(TAG, "Custom Data Changed");
                // The lock is told the operation is completed before the success result is
                // reported.
                @lock.LockOperationCompleted();
                @lock.Result.Success();
                @lock.OnLockOperationResult(@lock.Result, false);
                handled = true;
            }
            return handled;
        }
    }
}
