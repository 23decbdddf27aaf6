using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    /// <summary>
    /// Releases a latch node, by hex serial number or, without one, by this door's locker index
    /// and the primary (1) or secondary (2) slot. The reply's second byte indexes the responses.
    /// </summary>
    public class MLockUnAssignNodeCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockUnAssignNodeCommand).Name;
        private readonly ILog logger;
        private readonly MLockUnAssignNodeRequest request;
        private readonly Lock @lock;
        /// <summary>
        /// Indexed by the reply's second byte, so the order must match the controller's codes;
        /// index 1 is the only success.
        /// </summary>
        private readonly string[] responses = new string[]
        {
            "Unknown",
            "Success",
            "AnotherCommandInProgress",
            "ReceivedMessageInvalid",
            "NotFound",
            "ConfigFailedToUpdate"
        };

        public MLockUnAssignNodeCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockUnAssignNodeRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            byte[] data;
            // Without a serial number the lock must be an MLockDoor; otherwise the cast yields
            // null and Build throws.
            if (string.IsNullOrWhiteSpace(request.SerialNumber))
            {
                // The locker index is cast to a byte, so only 0 to 255 can be addressed.
                var lockerIndex = (byte)(@lock as MLockDoor).LockIndex;
                data = ByteArrayBuilder.Create()
                    .Append(Consts.MLOCK_COMMAND_UNASSIGN_NODE_BYLOCKER)
                    .Append(lockerIndex)
                    .Append(request.Primary ? 1 : 2)
                    .Build();
            }
            else
            {
                // The serial is read as hex, e.g. "1A2B" gives 6699. Non-hex text throws
                // FormatException.
                var serialNumber = int.Parse(request.SerialNumber, System.Globalization.NumberStyles.HexNumber);
                data = ByteArrayBuilder.Create()
                    .Append(Consts.MLOCK_COMMAND_UNASSIGN_NODE_BYSERIALNUMBER)
                    .AppendInt(serialNumber)
                    .Build();
            }

            return new BleCommand
            {
                LockStep = LockStep.MLockUnAssignNode,
                Data = data,
                NotificationTimeoutDelay = 5000
            };
        }

        public bool Handle(byte[] data)
        {
            // Either reply type is accepted, whatever the lock's current request.
            if (data[0] != Consts.MLOCK_RESULT_UNASSIGN_NODE_BYLOCKER && data[0] != Consts.MLOCK_RESULT_UNASSIGN_NODE_BYSERIALNUMBER)
            {
                return false;
            }

            // A missing second byte and any code past the table both report "Unknown".
            var result = data.Length > 1 ? data[1] : 0;
            if (result == 1)
            {
                @lock.Result.Success();
                logger.Debug(TAG, "Node Unassigned");
            }
            else
            {
                var error = result < responses.Length ? responses[result] : responses[0];
                @lock.Result.Failed(error);
                logger.Error(TAG, $"Node Unassign Failed: {error}");
            }

            @lock.OnLockOperationResult(@lock.Result, true);
            return true;
        }
    }
}
