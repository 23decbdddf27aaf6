using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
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
using SecondaryKey = EvdaFen.SelfServe.App.Features.TestCard.SecondaryKey;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// The lock QA page's driver buttons for returns: Collect Return opens a door holding a
    /// return and makes it available again, Undo Collect opens it and marks it as holding the
    /// return again.
    /// </summary>
    [Collection("MockApi")]
    public class FeaturesTestCardTests
    {
        /// <summary>
        /// The same key strings go into the simulated lock's configuration and into the saved
        /// secondary keys, so the two always match.
        /// </summary>
        private const string FreeDoorKey = "A0A1A2A3A4A5A6A7A8A9AAABACADAEAF";
        private const string EngineerKey = "B0B1B2B3B4B5B6B7B8B9BABBBCBDBEBF";

        [Fact]
        public async Task QaPage_CollectReturnFreesTheDoor_UndoCollectPutsTheReturnBack()
        {
            using var app = new FeaturesAppFixture();
            // 2365 must agree with the LockId in the adapter configuration and with the id passed
            // to ScanForLock.
            var keys = new EmbeddedResourceKeyStore().GetKeys(2365);
            // The door starts out holding a return, so Collect Return has a return to take.
            var adapter = new TestBleAdapterHelper(null).SetConfig(3, $@"[{{ LockId: 2365, MasterDoorKey: '{keys.MasterDoorKey}',
                EncryptionKey: '{keys.EncryptionKey}', CarrierFreeDoorKey: '{FreeDoorKey}', EngineerKey: '{EngineerKey}', Size: 'Small', DynamicLockerState: 'ContainsReturn', CloseAfter: 1 }}]");
            var lockManager = new LockManagerEventWrapper(new TestLogger(), app.Resolve<IDevice>(), adapter);
            var lockInfo = await lockManager.ScanForLock(2365, 3);
            // These keys are stored before the QA page is resolved and initialised.
            app.Resolve<IStorage>().SaveObject("secondaryKeys.json", new[]
            {
                new SecondaryKey { Type = SecondaryKeyType.FreeDoor, Name = "Free door", Key = FreeDoorKey },
                new SecondaryKey { Type = SecondaryKeyType.Engineer, Name = "Engineer", Key = EngineerKey }
            });
            var qaPage = app.Resolve<LockPageQaModel>();
            qaPage.Init(new ManagerAndLock(lockManager, new ExtendedLockInfo(lockInfo, keys)));
            // The one simulated lock. Its custom data is read back after each command.
            var door = (TestEleLock2)adapter.Locks.Single();

            async Task<DynamicLockerState> DoorStateAfter(ICommand command)
            {
                var done = new TaskCompletionSource<LockOpenResult>();
                LockManagerEventWrapper.LockOpenHandler handler = (sender, e) => done.TrySetResult(e.LockOpenResult);
                lockManager.OnLockOpened += handler;
                command.Execute(null);
                // If the door never reports an open within 15 s, WhenAny returns the delay task
                // and Assert.Same fails.
                Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(15000)));
                // The handler is removed so the next command's wait only hears its own open.
                lockManager.OnLockOpened -= handler;
                Assert.True(done.Task.Result.Open, done.Task.Result.ErrorMessage);
                // The state is read from the lock's own custom data, not from the page.
                return new DynamicCustomData(new[] { door.LockCustomData }).DynamicState;
            }

            Assert.Equal(DynamicLockerState.AvailableForDynamic, await DoorStateAfter(qaPage.DriverCollectReturnCommand));
            await Task.Delay(1500);
            Assert.Equal(DynamicLockerState.ContainsReturn, await DoorStateAfter(qaPage.DriverUndoCollectCommand));
        }
    }
}
