using System.Linq;
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Storage;
using EvdaFen.Konnect.Testing;
using EvdaFen.Konnect.Testing.Locks;
using EvdaFen.SelfServe.App.Features.TestCard;
using Simulator;
using Xunit;
using Task = System.Threading.Tasks.Task;
using DoorSize = EvdaFen.AppLockAccess.DoorSize;
using SecondaryKey = EvdaFen.SelfServe.App.Features.TestCard.SecondaryKey;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// J17: the lock QA page sets up a simulated door with the keys the app ships for it: the door
    /// takes its new size and state, and the free door key sent to it then opens it.
    /// </summary>
    [Collection("MockApi")]
    public class FeaturesTestCardTests
    {
        private const string FreeDoorKey = "A0A1A2A3A4A5A6A7A8A9AAABACADAEAF";
        private const string EngineerKey = "B0B1B2B3B4B5B6B7B8B9BABBBCBDBEBF";
        private const string OldKey = "C0C1C2C3C4C5C6C7C8C9CACBCCCDCECF";

        [Fact]
        public async Task QaPage_InitialisesADoor_WhoseFreeDoorKeyThenOpensIt()
        {
            using var app = new FeaturesAppFixture();
            var keys = new EmbeddedResourceKeyStore().GetKeys(2365);
            var adapter = new TestBleAdapterHelper(null).SetConfig(3, $@"[{{ LockId: 2365, MasterDoorKey: '{keys.MasterDoorKey}',
                EncryptionKey: '{keys.EncryptionKey}', CarrierFreeDoorKey: '{OldKey}', EngineerKey: '{OldKey}', Size: 'Small', DynamicLockerState: 'NotDynamic', CloseAfter: 1 }}]");
            var lockManager = new LockManagerEventWrapper(new TestLogger(), app.Resolve<IDevice>(), adapter);
            var lockInfo = await lockManager.ScanForLock(2365, 3);
            app.Resolve<IStorage>().SaveObject("secondaryKeys.json", new[]
            {
                new SecondaryKey { Type = SecondaryKeyType.FreeDoor, Name = "Free door", Key = FreeDoorKey },
                new SecondaryKey { Type = SecondaryKeyType.Engineer, Name = "Engineer", Key = EngineerKey }
            });
            var qaPage = app.Resolve<LockPageQaModel>();
            qaPage.Init(new ManagerAndLock(lockManager, new ExtendedLockInfo(lockInfo, keys)));

            var initialised = new System.Threading.Tasks.TaskCompletionSource<LockOperationResult>();
            lockManager.OnLockOperation += (sender, e) =>
            {
                if (e.LockOperationResult is CustomOperationResult)
                {
                    initialised.TrySetResult(e.LockOperationResult);
                }
            };

            qaPage.InitDoorLargeCommand.Execute(null);

            Assert.Same(initialised.Task, await Task.WhenAny(initialised.Task, Task.Delay(15000)));
            Assert.True(initialised.Task.Result.OperationCompleted, initialised.Task.Result.ErrorMessage);
            var door = (TestEleLock2)adapter.Locks.Single();
            var customData = new DynamicCustomData(new[] { door.LockCustomData });
            Assert.Equal((DynamicLockerState.AvailableForDynamic, DoorSize.Large), (customData.DynamicState, customData.DoorSize));
            var opened = await lockManager.ExecuteLockOperationAsync(new LockOpenRequest(2365, 0, 0, FreeDoorKey), 15);
            Assert.True(opened.Open, opened.ErrorMessage);
        }
    }
}
