using System.Linq;
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using Xunit;

namespace EvdaFen.Tests.Konnect
{
    /// <summary>
    /// What LockInfo reads from an advert, and the dynamic state kept in its custom data byte.
    /// </summary>
    public class LockAdvertTests
    {
        /// <summary>
        /// The address and signal strength are fixed; only the name and the manufacturer data vary.
        /// </summary>
        private static DeviceInfo Advert(string name, params byte[] manufacturerData)
        {
            return new DeviceInfo("00:A0:00:00:09:3D", name, manufacturerData, -60);
        }

        [Fact]
        public void ElevenAdvert_GivesDynamicPinLockWithStateSizeAndOpenFlag()
        {
            var customData = new DynamicCustomData { DynamicState = DynamicLockerState.AvailableForDynamic, DoorSize = DoorSize.Large, GroupId = 1 };
            // Bit 0 of the status byte is set on top of the custom data byte, and LockInfo reads
            // it as LockOpen.
            var status = (byte)(customData.GetData()[0] | 0x01);
            // Manufacturer data layout: the first three bytes are the firmware version 11.0.0, the
            // fourth is the status byte, and the fifth is the battery under load (80).
            var lockInfo = new LockInfo(Advert("93D", 11, 0, 0, status, 80, 90, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 0));

            // The id is the name read as hex: 0x93D = 9×256 + 3×16 + 13 = 2365.
            Assert.Equal(2365, lockInfo.Id);
            Assert.Equal(LockType.Eleven, lockInfo.LockType);
            Assert.Contains(LockCapabilities.Dynamic, lockInfo.LockCapabilities);
            Assert.Contains(LockCapabilities.PinMethod, lockInfo.LockCapabilities);
            Assert.True(lockInfo.LockOpen);
            Assert.Equal(80, lockInfo.BatteryUnderLoad.Percentage);

            // State, size and group still read back with the open bit set.
            var read = new DynamicCustomData(lockInfo.CustomData);
            Assert.Equal(DynamicLockerState.AvailableForDynamic, read.DynamicState);
            Assert.Equal(DoorSize.Large, read.DoorSize);
            Assert.Equal(1, read.GroupId);
            // The dynamic operation supports this lock, and the non-dynamic one refuses it.
            Assert.True(new OpenForTest().Supports(lockInfo));
            Assert.False(new NonDynamicOpenOperation("00").Supports(lockInfo));
        }

        [Theory]
        [InlineData(0, 14, 0, LockType.Peacock)]
        [InlineData(0, 14, 5, LockType.Elelock)]
        [InlineData(1, 3, 0, LockType.Elelock1)]
        [InlineData(2, 2, 0, LockType.Elelock2)]
        [InlineData(11, 0, 0, LockType.Eleven)]
        [InlineData(0xA0, 15, 0x0D, LockType.MLockMode5)]
        [InlineData(0, 0, 0, LockType.Unknown)]
        public void FirmwareVersion_PicksLockType(int major, int minor, int patch, LockType expected)
        {
            var manufacturerData = new byte[20];
            manufacturerData[0] = (byte)major;
            manufacturerData[1] = (byte)minor;
            manufacturerData[2] = (byte)patch;

            Assert.Equal(expected, LockTypeFactory.Build(new Semver(manufacturerData.Take(3).ToArray()), manufacturerData));
        }

        [Fact]
        public void ShortEleLock2Advert_IsUnknown()
        {
            // Version 2.2.0 with only six bytes is Unknown, although that version alone gives
            // Elelock2 above. With three bytes and a non-hex name, FirmwareVersion is null.
            Assert.Equal(LockType.Unknown, new LockInfo(Advert("93D", 2, 2, 0, 0, 80, 90)).LockType);
            Assert.Null(new LockInfo(Advert("not-hex", 2, 2, 0)).FirmwareVersion);
        }

        /// <summary>
        /// The smallest DynamicOpenOperation that can be built, used only to test Supports; Build
        /// returns the builder unchanged.
        /// </summary>
        private class OpenForTest : DynamicOpenOperation
        {
            protected override string Key => "00";

            protected override EvdaFen.Konnect.Core.Lock.Operations.CustomOperationBuilder Build(EvdaFen.Konnect.Core.Lock.Operations.CustomOperationBuilder builder, LockInfo lockInfo)
            {
                return builder;
            }
        }
    }
}
