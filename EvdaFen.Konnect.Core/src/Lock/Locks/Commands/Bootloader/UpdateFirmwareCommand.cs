using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.Bootloader
{
    /// <summary>
    /// Firmware update of a lock. Signed in to the application, it reboots the lock into its
    /// bootloader (EleLock1 then finds it again as "0B10AD" and signs in with the bootloader key).
    /// Signed in to the bootloader, it enters bootload mode, reads the flash size and writes the
    /// image row by row, checking each row's checksum, then checks the application checksum and
    /// exits, which starts the new firmware.
    /// The image is a .cyacd text file: a header line of silicon id (4 bytes), silicon revision and
    /// checksum type, then one line per row ":AARRRRLLLL data CC" (array id, row number, data
    /// length, data, row checksum), all in hex.
    /// Bootloader frames are: 0x01, command (status in replies), data length (2 bytes, low first),
    /// data, checksum (2 bytes, low first: two's complement of the sum of the bytes before it),
    /// 0x17.
    /// </summary>
    public class UpdateFirmwareCommand : ILockCommand
    {
        private static readonly string TAG = typeof(UpdateFirmwareCommand).Name;
        private const byte START_OF_PACKET = 0x01;
        private const byte END_OF_PACKET = 0x17;
        private const byte STATUS_SUCCESS = 0x00;
        private const int DATA_CHUNK = 56;

        private readonly ILog logger;
        private readonly UpdateFirmwareRequest request;
        private readonly Lock @lock;
        private BootLoadingState state = BootLoadingState.None;
        private List<Row> rows;
        private uint siliconId;
        private int rowIndex;
        private int chunkOffset;
        private int firstRow;
        private int lastRow;

        private class Row
        {
            public byte ArrayId;
            public ushort Number;
            public byte[] Data;
            public byte Checksum;
        }

        public UpdateFirmwareCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as UpdateFirmwareRequest;
            this.@lock = @lock;
        }

        /// <summary>
        /// Forgets the bootloader conversation, as after a disconnect.
        /// </summary>
        public void Reset()
        {
            state = BootLoadingState.None;
        }

        /// <summary>
        /// The first command of an update: the reboot into the bootloader.
        /// </summary>
        public BleCommand Build()
        {
            return new BleCommand
            {
                Description = "Reboot into bootloader",
                LockStep = LockStep.BootLoaderMode,
                Data = new[] { Consts.LOCK_COMMAND_BOOTLOADER_REBOOT },
                NotificationExpected = false
            };
        }

        public bool Handle(byte[] data)
        {
            if (request == null || @lock.Request.LockOperation != LockOperation.UpdateFirmware)
            {
                return false;
            }

            if (state == BootLoadingState.None)
            {
                if (data[0] != Consts.LOCK_RESULT_SIGNIN_OK)
                {
                    return false;
                }

                if (!@lock.LockInfo.IsBootloaderMode)
                {
                    logger.Debug(TAG, "Signed in, rebooting into bootloader");
                    @lock.LockRebooting = true;
                    @lock.SendCommand(Build());
                    return true;
                }

                if (!ParseFirmware())
                {
                    Fail("Invalid firmware file");
                    return true;
                }

                state = BootLoadingState.Bootload_Entering;
                Send(Consts.Bootloader_COMMAND_ENTER, new byte[0]);
                return true;
            }

            if (data.Length < 7 || data[0] != START_OF_PACKET)
            {
                return false;
            }

            var status = data[1];
            var length = data[2] | (data[3] << 8);
            var payload = data.Skip(4).Take(length).ToArray();
            if (status != STATUS_SUCCESS)
            {
                Fail($"Bootloader error 0x{status:X2} during {state}");
                return true;
            }

            switch (state)
            {
                case BootLoadingState.Bootload_Entering:
                    if (payload.Length >= 4 && BitConverter.ToUInt32(payload, 0) != siliconId)
                    {
                        Fail("Firmware is for another device");
                        break;
                    }
                    state = BootLoadingState.Bootload_GettingFlashSize;
                    Send(Consts.Bootloader_COMMAND_REPORT_SIZE, new[] { rows[0].ArrayId });
                    break;
                case BootLoadingState.Bootload_GettingFlashSize:
                    firstRow = payload[0] | (payload[1] << 8);
                    lastRow = payload[2] | (payload[3] << 8);
                    rowIndex = Math.Max(0, request.StartRow);
                    ProgramNextRow();
                    break;
                case BootLoadingState.Bootload_SendingData:
                    SendRow();
                    break;
                case BootLoadingState.Bootload_ProgramRow:
                    var row = rows[rowIndex];
                    state = BootLoadingState.Bootload_VerifyingRow;
                    Send(Consts.Bootloader_COMMAND_GET_ROW_CHKSUM, new[] { row.ArrayId, (byte)row.Number, (byte)(row.Number >> 8) });
                    break;
                case BootLoadingState.Bootload_VerifyingRow:
                    VerifyRow(payload.FirstOrDefault());
                    break;
                case BootLoadingState.Bootload_VerifyingChecksum:
                    if (payload.FirstOrDefault() == 0)
                    {
                        Fail("Application checksum invalid");
                        break;
                    }
                    logger.Debug(TAG, "Firmware written, leaving bootloader");
                    state = BootLoadingState.None;
                    // The link is dropped once the exit is written; dropped earlier, the exit
                    // would never reach the lock.
                    var exit = Packet(Consts.Bootloader_COMMAND_EXIT, new byte[0], false);
                    exit.Disconnect = true;
                    @lock.SendCommand(exit);
                    @lock.LockOperation = LockOperation.Unknown;
                    @lock.Result.Success();
                    @lock.OnLockOperationResult(@lock.Result, false);
                    break;
            }

            return true;
        }

        private void ProgramNextRow()
        {
            if (rowIndex >= rows.Count)
            {
                state = BootLoadingState.Bootload_VerifyingChecksum;
                Send(Consts.Bootloader_COMMAND_CHECKSUM, new byte[0]);
                return;
            }

            var row = rows[rowIndex];
            if (row.Number < firstRow || row.Number > lastRow)
            {
                Fail($"Row {row.Number} outside flash rows {firstRow}-{lastRow}");
                return;
            }

            chunkOffset = 0;
            SendRow();
        }

        /// <summary>
        /// Rows longer than one frame go ahead in data frames; the last part goes with the program
        /// command.
        /// </summary>
        private void SendRow()
        {
            var row = rows[rowIndex];
            var remaining = row.Data.Length - chunkOffset;
            if (remaining > DATA_CHUNK)
            {
                state = BootLoadingState.Bootload_SendingData;
                Send(Consts.Bootloader_COMMAND_DATA, row.Data.Skip(chunkOffset).Take(DATA_CHUNK).ToArray());
                chunkOffset += DATA_CHUNK;
                return;
            }

            state = BootLoadingState.Bootload_ProgramRow;
            var frame = ByteArrayBuilder.Create()
                .Append(row.ArrayId)
                .Append((byte)row.Number)
                .Append((byte)(row.Number >> 8))
                .Append(row.Data.Skip(chunkOffset).ToArray())
                .Build();
            Send(Consts.Bootloader_COMMAND_PROGRAM, frame);
        }

        /// <summary>
        /// The bootloader returns the sum of the row's data; the file's row checksum plus the row's
        /// header bytes gives the same value for a good row.
        /// </summary>
        private void VerifyRow(byte checksum)
        {
            var row = rows[rowIndex];
            var expected = (byte)(row.Checksum + row.ArrayId + (byte)row.Number + (byte)(row.Number >> 8) + (byte)row.Data.Length + (byte)(row.Data.Length >> 8));
            if (checksum != expected)
            {
                Fail($"Row {row.Number} checksum mismatch");
                return;
            }

            rowIndex++;
            request.StartRow = rowIndex;
            var progress = $"Firmware update: {rowIndex * 100 / rows.Count}%";
            logger.Debug(TAG, progress);
            @lock.OnLockStatus(LockOperation.UpdateFirmware, LockStep.BootLoaderMode, progress);
            ProgramNextRow();
        }

        private void Send(byte command, byte[] data)
        {
            @lock.SendCommand(Packet(command, data, true));
        }

        private BleCommand Packet(byte command, byte[] data, bool notificationExpected)
        {
            var frame = ByteArrayBuilder.Create()
                .Append(START_OF_PACKET)
                .Append(command)
                .Append((byte)data.Length)
                .Append((byte)(data.Length >> 8))
                .Append(data)
                .Build();
            var checksum = (ushort)(1 + ~frame.Sum(x => x));
            var bytes = ByteArrayBuilder.Create()
                .Append(frame)
                .Append((byte)checksum)
                .Append((byte)(checksum >> 8))
                .Append(END_OF_PACKET)
                .Build();

            return new BleCommand
            {
                Description = $"Bootloader command 0x{command:X2}",
                LockStep = LockStep.BootLoaderMode,
                Data = bytes,
                NotificationExpected = notificationExpected,
                NotificationTimeoutDelay = @lock.Strategy.LogNotificationResponseTimeout
            };
        }

        private bool ParseFirmware()
        {
            try
            {
                var lines = Encoding.ASCII.GetString(request.Firmware)
                    .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Trim())
                    .Where(x => x.Length > 0)
                    .ToArray();
                var header = LockUtils.GetBytes(lines[0]);
                siliconId = (uint)LockUtils.GetInt(header, 0);
                rows = lines.Skip(1).Select(line =>
                {
                    var bytes = LockUtils.GetBytes(line.TrimStart(':'));
                    var length = (bytes[3] << 8) | bytes[4];
                    return new Row
                    {
                        ArrayId = bytes[0],
                        Number = (ushort)((bytes[1] << 8) | bytes[2]),
                        Data = bytes.Skip(5).Take(length).ToArray(),
                        Checksum = bytes[5 + length]
                    };
                }).ToList();
                return rows.Any();
            }
            catch (Exception e)
            {
                logger.Error(TAG, $"Firmware file not readable: {e.Message}");
                return false;
            }
        }

        private void Fail(string message)
        {
            logger.Error(TAG, message);
            state = BootLoadingState.None;
            if (@lock.Result is UpdateFirmwareResult updateFirmwareResult)
            {
                updateFirmwareResult.Failed(message, rowIndex);
            }
            else
            {
                @lock.Result.Failed(message);
            }
            @lock.OnLockOperationResult(@lock.Result, true);
        }
    }
}
