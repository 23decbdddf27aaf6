using System;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Core.Locks;
using Xamarin.Forms;
using Xunit;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// With the lock simulator on, the lock controller's scan goes through the background task,
    /// the lock scanner and lock discovery to the simulated locks, and sorts what it finds.
    /// </summary>
    [Collection("MockApi")]
    public class LockControllerTests
    {
        [Fact]
        public async Task FindNearbyLocks_FindsTheSimulatorsLocks()
        {
            using var app = new AppContainer();
            app.Resolve<IFeatureToggles>().UseBleLockSimulator = true;
            SelfServe.App.App.StartBleLockSimulator(new LockSimulatorJsonConfiguration { Name = "two", JsonConfiguration = Simulator.SimulatorTests.TwoLocks, Selected = true });

            // The scan's result comes as a message, not from the awaited call, so the test
            // subscribes before starting the scan. A lost message then ends in a timeout instead
            // of a hang.
            var completed = new TaskCompletionSource<FindNearbyLocksComplete>();
            var subscriber = new object();
            var messagingCenter = app.Resolve<IMessagingCenter>();
            // TrySetResult, because a second completion message must not throw inside the handler.
            messagingCenter.Subscribe<FindNearbyLocksComplete>(subscriber, nameof(FindNearbyLocksComplete), message => completed.TrySetResult(message));
            try
            {
                await app.Resolve<ILockController>().FindNearbyLocksAsync();
                var result = await completed.Task.WaitAsync(TimeSpan.FromSeconds(30));

                Assert.Equal(FindNearbyLocksComplete.FindLocksResult.Success, result.Result);
                // The ids are sorted because the order the locks are found in is not part of what
                // is checked.
                Assert.Equal(new[] { 7, 8 }, result.Locks.All.Select(x => x.Id).OrderBy(x => x));
                Assert.Equal(7, result.Locks.RentedUnaccessible.Single().Id);
                Assert.Equal(8, result.Locks.ContainsDelivery.Single().Id);
            }
            finally
            {
                // Runs even when an assert fails, so no subscriber or simulator adapter is left
                // over for the next test.
                messagingCenter.Unsubscribe<FindNearbyLocksComplete>(subscriber, nameof(FindNearbyLocksComplete));
                SelfServe.App.App.TestBleAdapter = null;
            }
        }
    }
}
