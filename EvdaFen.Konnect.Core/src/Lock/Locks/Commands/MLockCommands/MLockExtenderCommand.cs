/*
 * Turns a request for an M-lock hub command into one BLE write, then reads the hub's reply back
 * into the request's response object and the lock's result. Build frames the request's command
 * byte and payload, and sets a fixed service and characteristic for the write. Handle claims only
 * replies whose first byte is the completion code. It unpacks the response type and payload, logs
 * any hub error code, and always ends the operation through the lock.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    /// <summary>
    /// Sends one arbitrary command through the M-lock hub. The request passed in must be an
    /// MLockExtenderCommandRequest, or the cast leaves the field null.
    /// </summary>
    public class MLockExtenderCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockExtenderCommand).Name;
        private readonly ILog logger;
        private readonly MLockExtenderCommandRequest request;
        private readonly Lock @lock;

        public MLockExtenderCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockExtenderCommandRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            // The inner length is the payload plus six bytes of framing. For a 3-byte payload it
            // is 9, and the outer length written next is 11.
            var length = request.Data.Length + 6;
            var data = ByteArrayBuilder.Create()
                .Append(Consts.MLOCK_COMMAND_SENDEXTENDERCOMMAND)
                .Append(length + 2)
                .Append(request.Command)
                .Append(length)
                .Append(request.Data)
                .Append(new byte[] { 0x00, 0x00, 0x0D, 0x0A })
                .Build();
            return new BleCommand
            {
                LockStep = LockStep.MLockExtenderCommand,
                ServiceUuid = "00060000-f8ce-11e4-abf4-0002a5d5c51b",
                CharacteristicUuid = "00060001-f8ce-11e4-abf4-0002a5d5c51b",
                Data = data
            };
        }

        public bool Handle(byte[] data)
        {
            // Any other first byte is left for other handlers by returning false.
            if (data[0] == Consts.MLOCK_RESULT_SENDEXTENDERCOMMAND_COMPLETED)
            {
                byte responseType = 0x00;
                byte[] payload = new byte[0];
                var response = request.Result as MLockExtenderCommandResponse;

                // data[1] carries the frame length as the hub reports it. The frame is unpacked
                // only when this matches the array length exactly.
                var dataLength = (int)data[1];

                if (dataLength != 0 && data.Length == dataLength)
                {
                    responseType = data[2];
                    // The payload starts after the first four header bytes and stops before the
                    // last four. For a 12-byte frame that is bytes 4 to 7. Take with a negative
                    // count yields an empty payload.
                    payload = data.Skip(4).ToArray();
                    payload = payload.Take(payload.Length - 4).ToArray();
                }

                if (response != null)
                {
                    response.ResponseType = responseType;
                    response.Data = payload;
                }

                // If the frame was rejected above, responseType stays 0 and the payload stays
                // empty, and that pair is still run through this check.
                if (responseType == Consts.MLOCK_HUB_RESULT_ERROR)
                {
                    // The first payload byte is the error code. An empty payload gives 0, which
                    // maps to "Unknown".
                    var error = payload.FirstOrDefault();
                    string description;
                    switch(error)
                    {
                        case 0x00:
                            description = "Unknown";
                            break;
                        case 0x01:
                            description = "Command Unknown";
                            break;
                        case 0x02:
                            description = "Wrong message length - skip past";
                            break;
                        case 0x03:
                            description = "Wong message length - empty entire rx buffer";
                            break;
                        case 0x04:
                            description = "CRC";
                            break;
                        default:
                            description = $"Unknown Error: {error}";
                            break;
                    }
                    var message = $"MLock Hub Error : {error}. {description}";
                    logger.Error(TAG, message);
                    @lock.Result.Failed(message);
                }
                else
                {
                    @lock.Result.Success();
                    logger.Debug(TAG, $"MLock-Extender responsetype: {responseType}, data: {payload.ToCsv()}");
                }

                // Both the error and success paths finish the operation here with the request's
                // own result object, and the reply counts as handled.
                @lock.OnLockOperationResult(request.Result, true);
                return true;
            }

            return false;
        }
    }
}
