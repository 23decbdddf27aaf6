/*
 * Sends a firmware image to an MLock hub in three phases, driven by the hub's notifications. Build
 * starts the transfer with a begin message that carries the image length and a checksum. In
 * Handle, each successful begin or block acknowledgement sends the next 128-byte block through
 * SendBlock. When no bytes remain, an end message is sent. The blockNumber and totalBlocks fields
 * carry the transfer position between notifications. A failed status in any phase fails the result
 * and reports it at once.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    public class MLockHubFirmwareUpdateCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockHubFirmwareUpdateCommand).Name;
        /// <summary>
        /// Number of firmware bytes per block. It is also the padded size of every block and the
        /// divisor for totalBlocks.
        /// </summary>
        private const int BLOCK_LENGTH = 128;
        private ILog logger;
        private MLockHubFirmwareUpdateRequest request;
        private Lock @lock;
        /// <summary>
        /// Zero-based index of the block being sent. Block messages carry it plus one, so the first
        /// block is numbered 1.
        /// </summary>
        private short blockNumber;
        /// <summary>
        /// Count of whole blocks in the image, used only as the progress divisor.
        /// </summary>
        private int totalBlocks;

        public MLockHubFirmwareUpdateCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockHubFirmwareUpdateRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            // Checksum is the sum of all firmware bytes, keeping the last two of the four bytes
            // from GetBytes.
            var checkSum = LockUtils.GetBytes(request.Firmware.Select(x => (int)x).Sum()).Skip(2).ToArray();
            // Begin message is the command code, a fixed 0x08, the image length, and the two
            // checksum bytes.
            var builder = ByteArrayBuilder.Create()
                .Append(Consts.MLOCK_COMMAND_BEGINHUBFIRMWARE)
                .Append(0x08)
                .AppendInt(request.Firmware.Length)
                .Append(checkSum);

            return new BleCommand
            {
                Description = "BEGIN_SENDING_MLOCK_IMAGE",
                LockStep = LockStep.MLockHubFirmwareUpdate,
                ServiceUuid = "00060000-f8ce-11e4-abf4-0002a5d5c51b",
                CharacteristicUuid = "00060001-f8ce-11e4-abf4-0002a5d5c51b",
                Data = builder.ToArray()
            };
        }

        public bool Handle(byte[] data)
        {
            var result = data[0];
            var handled = false;

            if (result == Consts.MLOCK_RESULT_BEGINHUBFIRMWARE)
            {
                handled = true;
                if (data[1] == 1)
                {
                    logger.Debug(TAG, "BEGIN_SENDING_MLOCK_IMAGE OK");
                    // Reset here so that a begin acknowledgement always restarts the transfer at
                    // block 0.
                    blockNumber = 0;
                    // Integer division, so a trailing partial block is not counted; progress can
                    // pass 100% on the last block. Firmware under 128 bytes gives zero and the
                    // progress division throws.
                    totalBlocks = request.Firmware.Length / BLOCK_LENGTH;

                    SendBlock();
                }
                else
                {
                    @lock.Result.Failed("MLOCK_RESULT_BEGINHUBFIRMWARE failed");
                    logger.Debug(TAG, @lock.Result.ErrorMessage);
                    @lock.OnLockOperationResult(@lock.Result, true);
                }
            }
            else if (result == Consts.MLOCK_RESULT_SENDHUBFIRMWARE)
            {
                handled = true;
                if (data[1] == 1)
                {
                    // Progress uses the index of the block just acknowledged, before it advances.
                    // With 10 total blocks, the acknowledgement for block index 4 reports 40%.
                    var progress = ((blockNumber * 100) / totalBlocks);
                    var resultString = $"Firmware update: {progress}%";
                    logger.Debug(TAG, resultString);
                    @lock.OnLockStatus(LockOperation.MLockHubFirmwareUpdate, LockStep.MLockHubFirmwareUpdate, resultString);
                    // Each acknowledged block advances the index and sends the next; after the
                    // last one the end command carries the number of blocks sent.
                    blockNumber++;
                    // SendBlock returns false once blockNumber points past the image, and this is
                    // the only place the end message is sent.
                    if (!SendBlock())
                    {
                        logger.Debug(TAG, "No more blocks to send");
                        // After blocks 0 to N-1 are acknowledged, blockNumber equals N. A 300-byte
                        // image sends 3 blocks and reports 3 here.
                        var builder = ByteArrayBuilder.Create()
                            .Append(Consts.MLOCK_COMMAND_ENDHUBFIRMWARE)
                            .Append(0x04)
                            .AppendInt(blockNumber);
                        // The end command waits up to 8000 for the hub's reply.
                        var command = new BleCommand
                        {
                            Description = "MLOCK_COMMAND_ENDHUBFIRMWARE",
                            LockStep = LockStep.MLockHubFirmwareUpdate,
                            ServiceUuid = "00060000-f8ce-11e4-abf4-0002a5d5c51b",
                            CharacteristicUuid = "00060001-f8ce-11e4-abf4-0002a5d5c51b",
                            Data = builder.ToArray(),
                            NotificationTimeoutDelay = 8000
                        };

                        // Sent directly through the lock, because Handle can only return whether
                        // the notification was handled.
                        @lock.SendCommand(command);
                    }
                }
                else
                {
                    @lock.Result.Failed("MLOCK_RESULT_SENDHUBFIRMWARE failed");
                    logger.Debug(TAG, @lock.Result.ErrorMessage);
                    @lock.OnLockOperationResult(@lock.Result, true);
                }
            }
            else if (result == Consts.MLOCK_RESULT_ENDHUBFIRMWARE)
            {
                handled = true;
                if (data[1] == 1)
                {
                    logger.Debug(TAG, "Hub firmware update completed.");
                    
                    // The operation is cleared before reporting so the lock is not left in
                    // firmware update state.
                    @lock.LockOperation = LockOperation.Unknown;
                    @lock.Result.Success();
                    @lock.OnLockOperationResult(@lock.Result, true);
                }
                else
                {
                    @lock.Result.Failed("MLOCK_RESULT_ENDHUBFIRMWARE failed");
                    logger.Debug(TAG, @lock.Result.ErrorMessage);
                    @lock.OnLockOperationResult(@lock.Result, true);
                }
            }

            return handled;
        }

        /// <summary>
        /// Builds and sends the block at blockNumber. Returns false without sending anything when
        /// no bytes are left from that offset.
        /// </summary>
        private bool SendBlock()
        {
            // Block N covers firmware bytes from 128·N; block 2 is bytes 256 to 383.
            var block = request.Firmware.Skip(BLOCK_LENGTH * blockNumber).Take(BLOCK_LENGTH).ToArray();

            if (block.Length == 0)
            {
                return false;
            }

            // Block message is the command code, then 132, then the block number plus one, then
            // the padded block. Block index 0 goes out as 1.
            var builder = ByteArrayBuilder.Create()
                .Append(Consts.MLOCK_COMMAND_SENDHUBFIRMWARE)
                .Append(132) //Header + Block = 4 + 128 
                .AppendInt((short)(blockNumber + 1))
                .Append(PadBlock(block));

            var command = new BleCommand
            {
                Description = $"Sending block {blockNumber + 1}",
                LockStep = LockStep.MLockHubFirmwareUpdate,
                ServiceUuid = "00060000-f8ce-11e4-abf4-0002a5d5c51b",
                CharacteristicUuid = "00060001-f8ce-11e4-abf4-0002a5d5c51b",
                Data = builder.ToArray()
            };
            @lock.SendCommand(command);

            return true;
        }

        private byte[] PadBlock(byte[] block)
        {
            // Full blocks are returned unchanged. Only the last block of an image whose length is
            // not a multiple of 128 is shorter, and for a 300-byte image its 44 bytes get 84 zeros
            // added.
            if (block.Length >= BLOCK_LENGTH)
            {
                return block;
            }

            
            // A final short block is padded with zeros to 128 bytes, so every block message has
            // the same length.
            return ByteArrayBuilder.Create().Append(block).Pad(0x00, BLOCK_LENGTH).Build();
        }
    }
}
