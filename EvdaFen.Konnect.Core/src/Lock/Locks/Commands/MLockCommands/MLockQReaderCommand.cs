using System;
using System.Linq;
using System.Security.Cryptography;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    /// <summary>
    /// Passes one command to the QReader behind the controller: 0x94, length, reader command,
    /// data. With an encryption key the command and data go AES-128 encrypted (ECB, zero padded
    /// to 16 bytes) under 0x95. The reply is 0x94, reader response type, data; response type 0x00
    /// is an error whose first data byte is a QReaderError.
    /// </summary>
    public class MLockQReaderCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockQReaderCommand).Name;
        private readonly ILog logger;
        private readonly Lock @lock;

        /// <summary>
        /// Settable, as one registered instance carries each step of a reader setup in turn.
        /// </summary>
        public QReaderCommandRequest Request { get; set; }

        public MLockQReaderCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.Request = request as QReaderCommandRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            var payload = ByteArrayBuilder.Create().Append(Request.Command).Append(Request.Data).Build();
            var command = Consts.MLOCK_COMMAND_SENDQREADERCOMMAND;
            if (!string.IsNullOrWhiteSpace(Request.EncryptionKey))
            {
                payload = Encrypt(payload, LockUtils.GetBytes(Request.EncryptionKey));
                command = Consts.MLOCK_COMMAND_SENDQREADERCOMMAND_ENCRYPTED;
            }

            logger.Debug(TAG, $"QReader command 0x{Request.Command:X2}");
            return new BleCommand
            {
                LockStep = LockStep.MLockQReaderCommand,
                Data = ByteArrayBuilder.Create().Append(command).Append(payload.Length).Append(payload).Build()
            };
        }

        public bool Handle(byte[] data)
        {
            if (data[0] != Consts.MLOCK_RESULT_SENDQREADERCOMMAND_COMPLETED || Request == null)
            {
                return false;
            }

            var response = @lock.Result as QReaderCommandResponse ?? Request.Result as QReaderCommandResponse;
            var responseType = data.Length > 1 ? data[1] : Consts.MLOCK_QREADER_RESULT_ERROR;
            var payload = data.Skip(2).ToArray();
            if (response != null)
            {
                response.ResponseType = responseType;
                response.Data = payload;
            }

            if (responseType == Consts.MLOCK_QREADER_RESULT_ERROR)
            {
                var error = (Consts.QReaderError)payload.FirstOrDefault();
                @lock.Result.Failed($"QReader Error: {error}");
                logger.Error(TAG, @lock.Result.ErrorMessage);
            }
            else
            {
                @lock.Result.Success();
                logger.Debug(TAG, $"QReader response type: {responseType}, data: {payload.ToCsv()}");
            }

            @lock.OnLockOperationResult(@lock.Result, true);
            return true;
        }

        private static byte[] Encrypt(byte[] data, byte[] key)
        {
            var padded = new byte[(data.Length + 15) / 16 * 16];
            Array.Copy(data, padded, data.Length);
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                return aes.EncryptEcb(padded, PaddingMode.None);
            }
        }
    }
}
