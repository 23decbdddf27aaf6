using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EvdaFen.Konnect.Core.Beacon;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Testing;
using EvdaFen.Konnect.Testing.Locks;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace EvdaFen.Tests.Libraries
{
    /// <summary>
    /// EddyStone adverts reported by the beacon client for the groups scanned for, and a Moko
    /// beacon given a new uuid and major once its password is accepted.
    /// </summary>
    public class BeaconTests
    {
        private const string Namespace = "00112233445566778899";

        private readonly TestBleAdapter adapter = new TestBleAdapter(new TestLogger(), BleState.On, null, Platform.Android);

        [Fact]
        public void EddyStoneAdvert_IsReportedOnlyForAScannedGroup()
        {
            var client = new BeaconClient(new BleAdapterEventWrapper(adapter));
            var found = new List<EddyStoneBeaconFoundEventArgs>();
            client.OnBeaconFound += (sender, e) => found.Add((EddyStoneBeaconFoundEventArgs)e);

            client.StartScan(false, new[] { Namespace.ToLowerInvariant() });
            client.OnDeviceFound(new EddyStoneBeacon("C0:00:00:00:00:01", null, new byte[0], -70, LockUtils.GetBytes(Namespace), new byte[] { 0xAB, 0xCD, 0, 0, 0, 1 }));
            client.OnDeviceFound(new EddyStoneBeacon("C0:00:00:00:00:02", null, new byte[0], -70, new byte[10], new byte[6]));

            var beacon = Assert.Single(found);
            Assert.Equal(BeaconType.EddyStone, beacon.BeaconType);
            Assert.Equal(Namespace, beacon.Uuid);
            Assert.Equal("ABCD00000001", beacon.InstanceId);
            Assert.Equal("C0:00:00:00:00:01", beacon.DeviceInfo.Address);
        }

        [Fact]
        public async Task MokoBeacon_WritesUuidAndMajor_OnlyAfterItsPasswordIsAccepted()
        {
            FakeMoko moko = null;
            adapter.AddLock(0xB1, x => moko = new FakeMoko(adapter));
            var wrapper = new BleAdapterEventWrapper(adapter);
            await wrapper.StartScanAsync(new ScanOptions { ScanDuration = 1 });
            var beacon = new MokoBeacon(new TestLogger(), moko.DeviceInfo, wrapper);

            var refused = await beacon.UpdateBeaconAsync("wrong", "E2C56DB5-DFFB-48D2-B060-D0F5A71096E0", 0x0102);
            var uuidWrittenWhenRefused = moko.Written.Keys.Any(x => x.StartsWith("0000ff01"));
            var accepted = await beacon.UpdateBeaconAsync("Moko4321", "E2C56DB5-DFFB-48D2-B060-D0F5A71096E0", 0x0102);
            // A write's wait gives up before its timer runs when the machine is busy.
            SpinWait.SpinUntil(() => moko.Written.ContainsKey("0000ff02-0000-1000-8000-00805f9b34fb"), 5000);

            Assert.False(refused);
            Assert.False(uuidWrittenWhenRefused);
            Assert.True(accepted);
            Assert.Equal(LockUtils.GetBytes("E2C56DB5DFFB48D2B060D0F5A71096E0"), moko.Written["0000ff01-0000-1000-8000-00805f9b34fb"]);
            Assert.Equal(new byte[] { 1, 2 }, moko.Written["0000ff02-0000-1000-8000-00805f9b34fb"]);
            Assert.False(moko.IsConnected());
        }

        /// <summary>
        /// Wired as a platform's beacon client is: the adapter's found devices go to the base.
        /// </summary>
        private class BeaconClient : BeaconClientBase
        {
            public BeaconClient(BleAdapterEventWrapper wrapper)
            {
                bleAdapter = wrapper;
                bleAdapter.OnDeviceFound += (sender, e) => OnDeviceFound(e.DeviceInfo);
            }
        }

        /// <summary>
        /// A Moko beacon's GATT side: it keeps what is written to each characteristic and answers
        /// a password write with 0 when the password is right.
        /// </summary>
        private class FakeMoko : TestAppLock
        {
            public FakeMoko(IBleAdapter bleAdapter)
                : base(new TestLogger(), bleAdapter, "B1", new TestAppLockDeviceSettings())
            {
            }

            public Dictionary<string, byte[]> Written { get; } = new Dictionary<string, byte[]>();

            public override void Write(byte[] data, string serviceUuid, string characteristicUuid)
            {
                Written[characteristicUuid] = data;
                if (characteristicUuid.StartsWith("0000ff06"))
                {
                    var accepted = Encoding.UTF8.GetString(data) == "Moko4321";
                    bleDeviceStateChangedCallback.OnNotification(serviceUuid, characteristicUuid, new[] { (byte)(accepted ? 0 : 1) });
                }
            }
        }
    }
}
