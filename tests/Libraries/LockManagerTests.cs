using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Firmware;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Testing;
using EvdaFen.Konnect.Testing.Locks;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace EvdaFen.Tests.Libraries
{
    /// <summary>
    /// LockManager's maintenance requests, custom operations and firmware update against
    /// simulated locks.
    /// </summary>
    public class LockManagerTests
    {
        private const string Key = "05508227a7af2d80864a1c717ac179e5";
        private const string EncryptionKey = "5E647C6D8CAB411E8451C3DD8C764D7B";
        private const string BootloaderKey = "00112233445566778899AABBCCDDEEFF";

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own adapter and adds its own
        /// lock id.
        /// </summary>
        private readonly TestBleAdapter adapter = new TestBleAdapter(new TestLogger(), BleState.On, null, Platform.Android);

        private LockManagerEventWrapper LockManager()
        {
            return new LockManagerEventWrapper(new TestLogger(), new LibraryDevice(), adapter);
        }

        [Fact]
        public async Task MaintenanceRequests_ChangeTheLocksSettings()
        {
            adapter.AddLock(0x31, x => x.AsLockType(LockType.Eleven).WithKey(Key).WithEncryptionKey(EncryptionKey).WithCloseAfter(0).Build());
            var simulated = (TestEleLock2)adapter.Locks.Single();
            var lockManager = LockManager();
            Assert.NotNull(await lockManager.ScanForLock(0x31, 3));

            var rate = await lockManager.ExecuteLockOperationAsync(new UpdateBleAdvertisingRateRequest(0x31, 42, Key, 500), 15);
            var unit = await lockManager.ExecuteLockOperationAsync(new SetBatteryAdvertisingUnitRequest(0x31, 42, Key, BatteryAdvertisingUnit.Percentage), 15);
            var session = await lockManager.ExecuteLockOperationAsync(new SetLockSessionDefaultTimeoutRequest(0x31, 42, Key, TimeSpan.FromSeconds(90)), 15);

            Assert.All(new[] { rate, unit, session }, x => Assert.True(x.OperationCompleted, x.ErrorMessage));
            Assert.Equal(500, simulated.AdvertisingRate);
            // The simulator stores Percentage as unit 0.
            Assert.Equal((byte)0, simulated.BatteryUnit);
            Assert.Equal(90, simulated.LockSessionTimeout);
        }

        [Fact]
        public async Task CustomOperation_AddsASecondaryKeyAndDeactivatesAnother_InOneSession()
        {
            const string oldKey = "8899AABBCCDDEEFF0011223344556677";
            const string newKey = "0F1E2D3C4B5A69788796A5B4C3D2E1F0";
            adapter.AddLock(0x32, x => x.AsLockType(LockType.Eleven).WithKey(Key).WithEncryptionKey(EncryptionKey).WithCloseAfter(0)
                .WithSecondaryKey(1, new SecondaryKey(oldKey, true)).Build());
            var lockManager = LockManager();
            await lockManager.ScanForLock(0x32, 3);
            // The new secondary key goes out AES-encrypted with the lock's encryption key, while
            // the opens below use the plain key. Slot 3 is added and slot 1 deactivated in the
            // same session.
            var request = new CustomOperationBuilder(0x32, 42, Key).WithSecondaryKey(3, Encrypt(newKey)).WithDeActivateSecondaryKey(1).Build();

            var result = (CustomOperationResult)await lockManager.ExecuteLockOperationAsync(request, 15);
            var openedWithNewKey = await lockManager.ExecuteLockOperationAsync(new LockOpenRequest(0x32, 0, 43, newKey), 15);
            var openedWithOldKey = await lockManager.ExecuteLockOperationAsync(new LockOpenRequest(0x32, 0, 44, oldKey), 15);

            Assert.True(result.OperationCompleted, result.ErrorMessage);
            Assert.True(openedWithNewKey.Open, openedWithNewKey.ErrorMessage);
            // After the custom operation, the old slot-1 key no longer opens the lock.
            Assert.False(openedWithOldKey.Open);
        }

        [Fact]
        public async Task FirmwareUpdate_RebootsIntoTheBootloaderAndWritesEveryRow()
        {
            // Two rows of 8 and 60 bytes. Row numbers start at 1, matching Rows[1] and Rows[2] in
            // the assertion.
            var rows = new[] { Enumerable.Range(1, 8).Select(x => (byte)x).ToArray(), Enumerable.Range(100, 60).Select(x => (byte)x).ToArray() };
            var image = new StringBuilder("1234567800\n");
            for (var i = 0; i < rows.Length; i++)
            {
                // Record bytes: 0, 0, row number, 0, data length, then the data.
                var line = new byte[] { 0, 0, (byte)(i + 1), 0, (byte)rows[i].Length }.Concat(rows[i]).ToArray();
                // The checksum is the two's complement of the byte sum, so the record plus
                // checksum sums to 0 mod 256. For row 1: 9 + 36 = 45, and 256 - 45 = 211, giving
                // "D3".
                image.Append(':').Append(LockUtils.AsHexString(line)).Append(((byte)(0 - line.Sum(x => x))).ToString("X2")).Append('\n');
            }
            BootloaderLock bootloaderLock = null;
            // The callback both creates the simulated lock and keeps a reference for the
            // assertions.
            adapter.AddLock(0x33, x => bootloaderLock = new BootloaderLock(adapter, 0x33));
            var progress = new List<string>();
            var manager = new FirmwareUpdateManager(new TestLogger(), LockManager(), 3, 60);
            manager.OnProgress += (sender, lockToUpdate, message) => progress.Add(message);

            var result = await manager.UpdateLockAsync(new LockToUpdate
            {
                LockId = 0x33, UserId = 42, Key = Key, BootloaderKey = BootloaderKey, FirmwareType = OTAFirmwareType.AppLock,
                Firmware = Encoding.ASCII.GetBytes(image.ToString())
            });

            Assert.True(result.Success, result.ErrorMessage);
            Assert.Equal(rows, new[] { bootloaderLock.Rows[1], bootloaderLock.Rows[2] });
            Assert.Contains("Firmware update: 100%", progress);
            // Exited is only set when the exit frame is handled; the pause gives it time to
            // arrive.
            await Task.Delay(500);
            Assert.True(bootloaderLock.Exited);
        }

        /// <summary>
        /// AES-ECB without padding needs whole 16-byte blocks; a 32-hex-character key is exactly
        /// one block.
        /// </summary>
        private static string Encrypt(string key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = LockUtils.GetBytes(EncryptionKey);
                return LockUtils.AsHexString(aes.EncryptEcb(LockUtils.GetBytes(key), PaddingMode.None));
            }
        }

        /// <summary>
        /// An EleLock2 that reboots into a bootloader advertising as 0B10AD, which signs in with
        /// the bootloader key and takes the image in bootloader frames: it keeps each row written
        /// and answers a row's checksum as the two's complement of its data's sum.
        /// </summary>
        private class BootloaderLock : TestAppLock
        {
            private readonly List<byte> pending = new List<byte>();
            private readonly DeviceInfo application;
            private bool bootloader;

            public BootloaderLock(IBleAdapter bleAdapter, int lockId)
                : base(new TestLogger(), bleAdapter, lockId.ToString("X"), new TestAppLockDeviceSettings { LockType = LockType.Elelock2, Key = Key })
            {
                // Advert data is the Elelock2 firmware bytes followed by 14 zeros. It is kept as
                // application so it can be restored on exit.
                SetDeviceInfo(Consts.FIRMWARE_ELELOCK2.ToArray().Concat(new byte[14]).ToArray());
                application = DeviceInfo;
            }

            public Dictionary<int, byte[]> Rows { get; } = new Dictionary<int, byte[]>();

            public bool Exited { get; private set; }

            protected override bool Answer(byte[] data, List<byte[]> replies)
            {
                // The reboot is delayed 100 ms so Answer returns before the lock disconnects. It
                // has no reply.
                if (SignedIn && !bootloader && data[0] == Consts.LOCK_COMMAND_BOOTLOADER_REBOOT)
                {
                    Task.Delay(100).ContinueWith(x => Restart(true));
                    return true;
                }

                // Sign-in and anything that is not a bootloader frame goes to the base lock. A
                // bootloader frame starts with 0x01 and is at least 7 bytes long: 4 header, 2
                // checksum, 1 end byte.
                if (!SignedIn || !bootloader || data.Length < 7 || data[0] != 0x01)
                {
                    return base.Answer(data, replies);
                }

                // Payload length is little-endian in bytes 2-3; for example 0x3C, 0x00 gives 60.
                var payload = data.Skip(4).Take(data[2] | (data[3] << 8)).ToArray();
                var reply = new byte[0];
                switch (data[1])
                {
                    case Consts.Bootloader_COMMAND_ENTER:
                        reply = new byte[] { 0x78, 0x56, 0x34, 0x12, 0, 1, 0, 0 };
                        break;
                    case Consts.Bootloader_COMMAND_REPORT_SIZE:
                        reply = new byte[] { 0, 0, 0xFF, 0 };
                        break;
                    case Consts.Bootloader_COMMAND_DATA:
                        pending.AddRange(payload);
                        break;
                    case Consts.Bootloader_COMMAND_PROGRAM:
                        // The row number is little-endian at payload 1-2. The row is all DATA
                        // chunks received since the last PROGRAM, followed by this payload from
                        // byte 3.
                        Rows[payload[1] | (payload[2] << 8)] = pending.Concat(payload.Skip(3)).ToArray();
                        pending.Clear();
                        break;
                    case Consts.Bootloader_COMMAND_GET_ROW_CHKSUM:
                        reply = new[] { (byte)(0 - Rows[payload[1] | (payload[2] << 8)].Sum(x => x)) };
                        break;
                    case Consts.Bootloader_COMMAND_CHECKSUM:
                        reply = new byte[] { 1 };
                        break;
                    case Consts.Bootloader_COMMAND_EXIT:
                        Exited = true;
                        Task.Delay(100).ContinueWith(x => Restart(false));
                        // Exit returns without a reply frame.
                        return true;
                }

                // Length high byte is 0 because every reply here is under 256 bytes.
                var frame = new byte[] { 0x01, 0, (byte)reply.Length, 0 }.Concat(reply).ToArray();
                // 16-bit two's complement of the frame's byte sum, sent little-endian before the
                // 0x17 end byte. For the ENTER reply the sum is 286 (0x11E), so the checksum is
                // 0xFEE2, sent as E2, FE.
                var checksum = (ushort)(0 - frame.Sum(x => x));
                replies.Add(frame.Concat(new[] { (byte)checksum, (byte)(checksum >> 8), (byte)0x17 }).ToArray());
                return true;
            }

            private void Restart(bool intoBootloader)
            {
                // Disconnect first, so the next connection signs in with the new key and finds the
                // new advert. The bootloader advertises under the same address with empty data.
                Disconnect(false);
                bootloader = intoBootloader;
                settings.Key = intoBootloader ? BootloaderKey : Key;
                DeviceInfo = intoBootloader ? new DeviceInfo(application.Address, Consts.BOOTLOADER_LOCK_NAME, new byte[0], -60) : application;
            }
        }
    }
}
