/*
 * Sets how long a lock session lasts by default, sent as a whole number of seconds. Build checks
 * the timeout against the minimum in Consts before it encodes the command. Handle treats the
 * completion code as success and ends the operation through the lock.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
   public class SetLockSessionDefaultTimeoutCommand : ILockCommand
    {
        private static readonly string TAG = typeof(SetLockSessionDefaultTimeoutCommand).Name;
        private readonly ILog logger;
        private readonly SetLockSessionDefaultTimeoutRequest request;
        private readonly Lock @lock;

        public SetLockSessionDefaultTimeoutCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as SetLockSessionDefaultTimeoutRequest;
            this.@lock = @lock;
        }
        public BleCommand Build()
        {
            // The cast drops any fractional seconds, so 90.7 seconds is sent as 90.
            var timeOutVal = (ushort)request.Timeout.TotalSeconds;

            // A value below LOCK_SESSION_MIN makes Build return null instead of a command, after
            // logging the bounds. Callers must check for null before sending.
            if (timeOutVal < Consts.LOCK_SESSION_MIN || timeOutVal > ushort.MaxValue)
            {
                logger.Error(TAG, $"Invalid Lock Session Timeout, {timeOutVal} expected to be between {Consts.LOCK_SESSION_MIN} and {ushort.MaxValue}");
                return null;
            }

            logger.Debug(TAG, $"Change Lock Session Timeout to {request.Timeout}");

            var builder = ByteArrayBuilder.Create()
                .Append(Consts.LOCK_COMMAND_SET_DEFAULT_LOCKSESSION)
                .Append(LockUtils.GetBytes(timeOutVal));

            return new BleCommand
            {
                LockStep = LockStep.SetLockSessionDefaultTimeout,
                Data = builder.ToArray()
            };
        }

        public bool Handle(byte[] data)
        {
            var result = data[0];
            var handled = false;
            // Any other result code leaves the reply unhandled, and the operation stays open.
            if (result == Consts.LOCK_RESULT_SET_DEFAULT_LOCKSESSION_COMPLETE)
            {
                logger.Debug(TAG, "Lock Session Timeout Changed");
                handled = true;
                @lock.Result.Success();
                @lock.OnLockOperationResult(@lock.Result, true);
            }

            return handled;
        }

    }
}
