/*
 * Builds the hub message that assigns a node, named by its hex serial number, to this door's
 * locker index as primary or secondary, and turns the hub's reply into the lock's result. Build
 * runs first and produces the outgoing BleCommand. Handle then receives each notification and acts
 * only on the assign-node result code. It maps the status byte through the responses table.
 * Success and failure both end by reporting the lock's Result through OnLockOperationResult with
 * true.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    public class MLockAssignNodeCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockAssignNodeCommand).Name;
        private readonly ILog logger;
        /// <summary>
        /// Set with an as cast, so it holds null if the request passed in is of another type.
        /// </summary>
        private readonly MLockAssignNodeRequest request;
        private readonly Lock @lock;
        /// <summary>
        /// Indexed by the result byte from the hub, so index 1 is success and order must match the
        /// hub's codes.
        /// </summary>
        private readonly string[] responses = new string[]
        {
            "Unknown",
            "Success",
            "AnotherCommandInProgress",
            "ReceivedMessageInvalid",
            "NodeAlreadyAssigned",
            "LockerLatchAlreadyAssigned",
            "OutOfRange",
            "NodeTimeout",
            "ConfigFailedToUpdate"
        };

        public MLockAssignNodeCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockAssignNodeRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            // The lock is taken as an MLockDoor, and its LockIndex is cut to one byte, so index 3
            // goes out as 0x03.
            var lockerIndex = (byte)(@lock as MLockDoor).LockIndex;
            // The serial number is hex text; "1A2B" parses to 6699 and is written with AppendInt.
            var serialNumber = int.Parse(request.SerialNumber, System.Globalization.NumberStyles.HexNumber);
            // Message layout is the command code, then the serial number, then the locker index,
            // then 1 when the request is Primary and 2 otherwise.
            var data = ByteArrayBuilder.Create()
                .Append(Consts.MLOCK_COMMAND_ASSIGN_NODE)
                .AppendInt(serialNumber)
                .Append(lockerIndex)
                .Append(request.Primary ? 1 : 2)
                .Build();

            // NotificationTimeoutDelay of 5000 is the wait allowed for the hub's assign-node
            // reply.
            return new BleCommand
            {
                LockStep = LockStep.MLockAssignNode,
                Data = data,
                NotificationTimeoutDelay = 5000
            };
        }

        /// <summary>
        /// Returns false for any other first byte and leaves the Result untouched.
        /// </summary>
        public bool Handle(byte[] data)
        {
            var handled = false;
            if (data[0] == Consts.MLOCK_RESULT_ASSIGN_NODE)
            {
                handled = true;
                // Status byte from the hub: 1 is success. Any other value picks its name from the
                // table, so 4 becomes NodeAlreadyAssigned and 7 becomes NodeTimeout.
                var result = data[1];
                if (result == 1)
                {
                    @lock.Result.Success();
                    logger.Debug(TAG, "Node Assigned");
                }
                else
                {
                    // A result byte past the end of the table throws rather than failing the
                    // request.
                    var error = responses[result];
                    @lock.Result.Failed(error);
                    logger.Error(TAG, $"Node {request.SerialNumber} Assign Failed: {error}");
                }

                // Reported on both branches, so each handled reply produces exactly one operation
                // result.
                @lock.OnLockOperationResult(@lock.Result, true);
            }

            return handled;
        }
    }
}
