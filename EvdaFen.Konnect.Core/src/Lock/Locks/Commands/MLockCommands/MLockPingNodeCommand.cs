/*
 * Asks an MLock hub whether a node is reachable and fills an MLockPingNodeResult from the reply.
 * The node is named either by the door's locker index with its primary or secondary slot, or by
 * its hex serial number. Build picks which form of message to send. Handle recognizes the result
 * code for either form, reads the found and assigned flags, and for the by-locker form also reads
 * where the node is assigned. Each handled reply, success or failure, reports the lock's Result
 * with true.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    public class MLockPingNodeCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockPingNodeCommand).Name;
        private readonly ILog logger;
        private readonly MLockPingNodeRequest request;
        private readonly Lock @lock;
        /// <summary>
        /// Indexed by the hub's status byte, so index 1 is success and status 4 maps to NotFound.
        /// </summary>
        private readonly string[] responses = new string[]
        {
            "Unknown",
            "Success",
            "AnotherCommandInProgress",
            "ReceivedMessageInvalid",
            "NotFound"
        };

        public MLockPingNodeCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockPingNodeRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            byte[] data;

            // Without a serial number the node is pinged by locker index and slot; otherwise by
            // hex serial number.
            if (string.IsNullOrWhiteSpace(request.SerialNumber))
            {
                // The lock is taken as an MLockDoor, and its LockIndex is cut to one byte.
                var lockerIndex = (byte)(@lock as MLockDoor).LockIndex;
                data = ByteArrayBuilder.Create()
                                .Append(Consts.MLOCK_COMMAND_PING_NODE_BYLOCKER)
                                .Append(lockerIndex)
                                .Append(request.Primary ? 1 : 2)
                                .Build();
            }
            else
            {
                // Hex text, so "00FF" parses to 255 before it is appended.
                var serialNumber = int.Parse(request.SerialNumber, System.Globalization.NumberStyles.HexNumber);

                data = ByteArrayBuilder.Create()
                                .Append(Consts.MLOCK_COMMAND_PING_NODE_BYSERIALNUMBER)
                                .AppendInt(serialNumber)
                                .Build();
            }

            return new BleCommand
            {
                LockStep = LockStep.MLockPingNode,
                Data = data,
                NotificationTimeoutDelay = 5000
            };
        }

        public bool Handle(byte[] data)
        {
            var handled = false;
            var result = data[0];
            // Cast with as, so it is null if the lock's Result is of another type. Its fields are
            // written only on successful replies.
            var pingResult = @lock.Result as MLockPingNodeResult;
            if (result == Consts.MLOCK_RESULT_PING_NODE_BYLOCKER)
            {
                handled = true;
                var lockerResult = data[1];
                if (lockerResult == 1)
                {
                    // Found and Assigned are set only in the success branch. On failure they keep
                    // whatever values the result already had.
                    pingResult.Found = true;
                    // Locker, slot and serial number are only read when the node reports being
                    // assigned.
                    pingResult.Assigned = data[2] == 1;

                    if (pingResult.Assigned)
                    {
                        // Byte 3 is the locker number, and byte 4 equal to 1 sets Primary, in line
                        // with the 1 sent for a primary request.
                        pingResult.Locker = data[3];
                        pingResult.Primary = data[4] == 1;
                        // The serial number is read from offset 2 and formatted as at least four
                        // hex digits.
                        pingResult.SerialNumber = LockUtils.GetInt(data, 2).ToString("X4");
                    }

                    @lock.Result.Success();
                    logger.Debug(TAG, "MLock Node Available");
                }
                else
                {
                    // A code past the end of the response table throws here.
                    var error = responses[lockerResult];
                    @lock.Result.Failed(error);
                    logger.Error(TAG, "Pin Node Failed: " + error);
                }

                @lock.OnLockOperationResult(@lock.Result, true);
            }
            else if (result == Consts.MLOCK_RESULT_PING_NODE_BYSERIALNUMBER)
            {
                handled = true;
                var serialNumberResult = data[1];
                // The by-serial-number reply fills only Found and Assigned. Locker, Primary and
                // SerialNumber are not set on this path.
                if (serialNumberResult == 1)
                {
                    pingResult.Found = true;
                    pingResult.Assigned = data[2] == 1;
                    @lock.Result.Success();
                    logger.Debug(TAG, "MLock Node Available");
                }
                else
                {
                    var error = responses[serialNumberResult];
                    @lock.Result.Failed(error);
                    logger.Error(TAG, "Pin Node Failed: " + error);
                }

                @lock.OnLockOperationResult(@lock.Result, true);
            }

            return handled;
        }
    }
}
