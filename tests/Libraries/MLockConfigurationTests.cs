using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Services;
using EvdaFen.Konnect.Testing;
using EvdaFen.Konnect.Testing.Locks;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace EvdaFen.Tests.Libraries
{
    /// <summary>
    /// An MLock hub configured through MLockConfigurationService, over a fake hub that answers
    /// the extended sign-in and the hub's locker count, node assignment and configuration reads.
    /// </summary>
    public class MLockConfigurationTests
    {
        private const string Key = "05508227a7af2d80864a1c717ac179e5";

        [Fact]
        public async Task Hub_TakesItsLockerCountAndNodes_AndReadsThemBack()
        {
            var adapter = new TestBleAdapter(new TestLogger(), BleState.On, null, Platform.Android);
            FakeHub hub = null;
            // Door ids are the hub id 0x4D1 followed by one more byte: 0x4D100, 0x4D101.
            adapter.AddLock(0x4D1, x => hub = new FakeHub(adapter, 0x4D1));
            var lockManager = new LockManagerEventWrapper(new TestLogger(), new LibraryDevice(), adapter);
            var door = (LockInfoMLock)await lockManager.ScanForLock(0x4D100, 3);
            var service = new MLockConfigurationService(new TestLogger(), lockManager, door, Key);

            var tooMany = await service.SetLockerCount(33);
            var count = await service.SetLockerCount(2);
            var assigned = await service.AssignNode(0x4D101, "1A2B", true);
            var configuration = (await service.GetConfig()).ToList();

            // The 32 limit goes with mode 1, which the hub advertises.
            Assert.Equal("Max value is 32 for Mode 1", tooMany.Item2);
            Assert.True(count.Item1, count.Item2);
            Assert.True(assigned.Item1, assigned.Item2);
            Assert.Equal(2, hub.LockerCount);
            Assert.Equal(new[] { 0x4D100, 0x4D101 }, configuration.Select(x => x.LockId));
            Assert.False(configuration[0].Latch1.IsAssigned);
            Assert.True(configuration[1].Latch1.IsAssigned && configuration[1].Latch1.IsPrimary);
            Assert.Equal("1A2B", configuration[1].Latch1.NodeSerialNumber);
        }

        /// <summary>
        /// An MLock2 controller (firmware 10.1.2, mode 1, four doors) holding a locker count and
        /// the node serial numbers assigned to each locker's two latches.
        /// </summary>
        private class FakeHub : TestAppLock
        {
            private readonly Dictionary<int, int> nodes = new Dictionary<int, int>();

            public FakeHub(IBleAdapter bleAdapter, int lockId)
                : base(new TestLogger(), bleAdapter, lockId.ToString("X"), new TestAppLockDeviceSettings { Key = Key })
            {
                // The config byte is built from Mode1 so the service treats this hub as mode 1.
                var config = new MLockConfig(MLockMode.Mode1, 0).Value;
                SetDeviceInfo(new byte[] { 0xA1, 2, config, 4 }.Concat(new byte[16]).ToArray());
            }

            public int LockerCount { get; private set; }

            protected override bool Answer(byte[] data, List<byte[]> replies)
            {
                if (data[0] == Consts.LOCK_COMMAND_SIGNINEXTENDED)
                {
                    // Same layout as the extended sign-in frame: user id at byte 3, 16-byte hash
                    // at 7..22.
                    var signedIn = SignIn(LockUtils.GetInt(data, 3), data.Skip(7).Take(16).ToArray());
                    replies.Add(new[] { signedIn ? Consts.LOCK_RESULT_SIGNIN_OK : Consts.LOCK_RESULT_SIGNIN_FAIL });
                }
                else if (SignedIn && data[0] == Consts.MLOCK_COMMAND_SET_LOCKER_COUNT)
                {
                    LockerCount = data[1];
                    replies.Add(new byte[] { Consts.MLOCK_RESULT_SET_LOCKER_COUNT, 1 });
                }
                else if (SignedIn && data[0] == Consts.MLOCK_COMMAND_ASSIGN_NODE)
                {
                    // The key is locker * 2 + latch - 1, with latch 1 or 2; for locker 1 this
                    // gives 2 and 3, unique per latch. The serial is read from bytes 1..4.
                    nodes[data[5] * 2 + data[6] - 1] = LockUtils.GetInt(data, 1);
                    replies.Add(new byte[] { Consts.MLOCK_RESULT_ASSIGN_NODE, 1 });
                }
                else if (SignedIn && data[0] == Consts.MLOCK_COMMAND_GET_CONFIGURATION)
                {
                    // One header reply carrying the count, then one reply per locker from 1 to
                    // LockerCount.
                    replies.Add(new byte[] { Consts.MLOCK_RESULT_GET_CONFIGURATION, 1, (byte)LockerCount });
                    for (var locker = 1; locker <= LockerCount; locker++)
                    {
                        var reply = ByteArrayBuilder.Create().Append(Consts.MLOCK_RESULT_GET_CONFIGURATION_LOCKER).Append(locker);
                        for (var latch = 1; latch <= 2; latch++)
                        {
                            // Unassigned latches report serial 0 with flag 0.
                            var assigned = nodes.TryGetValue(locker * 2 + latch - 1, out var serial);
                            reply.Append(latch).AppendInt(serial).Append(assigned ? 1 : 0);
                        }
                        replies.Add(reply.ToArray());
                    }
                }
                else
                {
                    return base.Answer(data, replies);
                }

                return true;
            }
        }
    }
}
