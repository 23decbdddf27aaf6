using System.Linq;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockSDK.SeldavanUtils;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Testing;
using EvdaFen.Konnect.Testing.Locks;
using EvdaFen.SelfServe.App.Simulator.Json;
using Simulator;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace EvdaFen.Tests.Simulator
{
    /// <summary>
    /// The lock simulator built from presets and JSON, driven by the real lock classes.
    /// </summary>
    public class SimulatorTests
    {
        internal const string Key = "05508227a7af2d80864a1c717ac179e5";
        internal const string OtherKey = "5E647C6D8CAB411E8451C3DD8C764D7B";

        internal static readonly string TwoLocks = $@"[
            {{ LockId: 7, MasterDoorKey: '{Key}', Size: 'Medium', DynamicLockerState: 'NotDynamic', EncryptionKey: '{Key}',
               EngineerKey: '{OtherKey}', CarrierFreeDoorKey: '{OtherKey}', CloseAfter: 1 }},
            {{ LockId: 8, MasterDoorKey: '{Key}', Size: 'Large', DynamicLockerState: 'ContainsDelivery', EncryptionKey: '{Key}',
               CompanyCode: 'ABC', CollectionCode: '123456', FieldCompanyFreeDoorKey: '{OtherKey}', CloseAfter: 1 }}
        ]";

        private readonly TestBleAdapterHelper helper = new TestBleAdapterHelper(null);

        private static LockManagerEventWrapper LockManager(TestBleAdapter adapter)
        {
            return new LockManagerEventWrapper(new TestLogger(), new LibraryDevice(), adapter);
        }

        [Fact]
        public async Task Presets_LocksAreFoundWithTheirDynamicState()
        {
            var noLocks = new AppLockDiscoveryService(new LibraryResolver(helper.SetConfig(0)), null, new TestLogger(), new LibraryDevice(), null);
            var delivery = new AppLockDiscoveryService(new LibraryResolver(helper.SetConfig(1)), null, new TestLogger(), new LibraryDevice(), null);
            var dynamic = new AppLockDiscoveryService(new LibraryResolver(helper.SetConfig(2)), null, new TestLogger(), new LibraryDevice(), null);

            var found = await noLocks.FindAllNearbyAppLocks(1).ToListAsync();
            var withDelivery = await delivery.FindAppLock(2365, 3);
            var available = await dynamic.FindAppLock(2365, 3);

            Assert.Empty(found);
            Assert.Equal("Eleven", withDelivery.LockType);
            Assert.Equal(DynamicLockerState.ContainsDelivery, withDelivery.DynamicState);
            Assert.Equal(DoorSize.Small, withDelivery.DoorSize);
            Assert.Equal(DynamicLockerState.AvailableForDynamic, available.DynamicState);
        }

        [Fact]
        public async Task RightKey_OpensTheDoorWhichClosesAfterItsDelay()
        {
            var adapter = helper.SetConfig(3, TwoLocks);
            var lockManager = LockManager(adapter);
            Assert.NotNull(await lockManager.ScanForLock(7, 3));

            var opened = await lockManager.ExecuteLockOperationAsync(new LockOpenRequest(7, 0, 42, Key), 10);
            var closure = lockManager.WaitForClosure(15);

            Assert.True(opened.Open, opened.ErrorMessage);
            Assert.True(adapter.Locks.Single(x => x.Id == 7).IsLockOpen);
            Assert.Equal(7, (await closure).LockId);
            Assert.False(adapter.Locks.Single(x => x.Id == 7).IsLockOpen);
        }

        [Fact]
        public async Task WrongKey_IsRefused()
        {
            var adapter = helper.SetConfig(3, TwoLocks);
            var lockManager = LockManager(adapter);
            await lockManager.ScanForLock(7, 3);

            var result = await lockManager.ExecuteLockOperationAsync(new LockOpenRequest(7, 0, 42, Key.Replace('0', '1')), 15);

            Assert.False(result.Open);
            Assert.Equal("Sign in failed", result.ErrorMessage);
            Assert.False(adapter.Locks.Single(x => x.Id == 7).IsLockOpen);
        }

        [Fact]
        public async Task CustomJson_BuildsItsLocksWithTheirStates()
        {
            var adapter = helper.SetConfig(3, TwoLocks);
            var lockManager = LockManager(adapter);

            var found = (await lockManager.ScanForLocks(new[] { 7, 8 }, 3)).ToDictionary(x => x.Id);

            Assert.Equal(LockType.Eleven, found[8].LockType);
            Assert.Equal(DynamicLockerState.NotDynamic, new DynamicCustomData(found[7].CustomData).DynamicState);
            var customData = new DynamicCustomData(found[8].CustomData);
            Assert.Equal(DynamicLockerState.ContainsDelivery, customData.DynamicState);
            Assert.Equal(DoorSize.Large, customData.DoorSize);
        }

        [Fact]
        public void JsonBreakingTheSchema_IsRefused()
        {
            var bothFreeDoorKeys = TwoLocks.Replace("CarrierFreeDoorKey:", $"FieldCompanyFreeDoorKey: '{OtherKey}', CarrierFreeDoorKey:");

            Assert.Empty(helper.SetConfig(3, bothFreeDoorKeys).Locks);
            Assert.ThrowsAny<System.Exception>(() => JsonLockDeserialiser.Valid(bothFreeDoorKeys));
        }
    }
}
