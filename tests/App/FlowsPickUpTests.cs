using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.DevModeControlToggleData;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.PickUpMyDelivery;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.App.Workflows.OTA;
using Xamarin.Forms;
using Xunit;
using Delivery = EvdaFen.SelfServe.App.Common.Models.Delivery;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// Pick up my delivery: the choice between the three collection flows, and the pick-up
    /// manager's rules for scan results and door results. The pages are the page builder's: each
    /// test reads which page the manager asked for last.
    /// </summary>
    public class FlowsPickUpTests
    {
        /// <summary>
        /// The fake records every page builder call by name. LastPage is the most recent one, or
        /// null before any page.
        /// </summary>
        private readonly Fake<IPageBuilder> _pages = Fake<IPageBuilder>.Create();
        private readonly Fake<IPickUpMyDeliveryToggles> _toggles = Fake<IPickUpMyDeliveryToggles>.Create();
        private readonly Fake<IDynamicDoorService> _doors = Fake<IDynamicDoorService>.Create();
        /// <summary>
        /// Locks starts as an empty AppLocks. The scan test replaces it with a one-entry list.
        /// </summary>
        private readonly Fake<ILockController> _lockController = Fake<ILockController>.Create().On(nameof(ILockController.Locks), new AppLocks());
        /// <summary>
        /// Each OpenNextDoorAsync call dequeues the next queued result. A call with nothing queued
        /// throws InvalidOperationException, so a test must queue one result per door the manager
        /// asks for.
        /// </summary>
        private readonly Queue<Task<SiteDoorLockOpenResult>> _doorResults = new Queue<Task<SiteDoorLockOpenResult>>();
        private readonly IMessagingCenter _messagingCenter = new MessagingCenter();

        private string LastPage => _pages.Calls.LastOrDefault();

        private PickUpMyDeliveryManager Manager()
        {
            // The answer reads the queue at call time, so results queued after the manager is
            // built are still used.
            _doors.On(nameof(IDynamicDoorService.OpenNextDoorAsync), _ => _doorResults.Dequeue());
            return new PickUpMyDeliveryManager(Fake<ILogger>.Create().Object, _toggles.Object, Fake<IAnalyticsAdapter>.Create().Object,
                _messagingCenter, Fake<INavigationService>.Create().Object, _pages.Object,
                Fake<IBleAvailabilityService>.Create().On(nameof(IBleAvailabilityService.CheckBleAvailability), true).Object,
                _lockController.Object, Fake<IApplicationFastCache>.Create().Object, _doors.Object,
                Fake<IDeliveryInfoService>.Create().Object, Fake<ILockerSearchManager>.Create().Object);
        }

        private void DoorResult(DoorOpenResult result) =>
            _doorResults.Enqueue(Task.FromResult(new SiteDoorLockOpenResult(3, "14119", result)));

        /// <summary>
        /// The door service sends "DoorClosed" when the opened door shuts.
        /// </summary>
        private void DoorClosed() =>
            _messagingCenter.Send((DynamicDoorService)RuntimeHelpers.GetUninitializedObject(typeof(DynamicDoorService)), DynamicDoorService.DoorServiceDoorClosedMessageName);

        [Theory]
        [InlineData(true, null, false, nameof(IPickUpMyDeliveryManager.StartAsync))]
        [InlineData(false, JobBasedMode.Only, true, nameof(IOtaManager.Start))]
        [InlineData(false, JobBasedMode.Mixed, false, nameof(IOtaManager.StartWithPrompt))]
        [InlineData(false, JobBasedMode.Mixed, true, nameof(IPageBuilder.PickUpMyDeliveries))]
        [InlineData(false, null, false, nameof(IPageBuilder.PickUpMyDeliveries))]
        public async Task PickUp_StartsTheEnhancedJobBasedOrStandardFlow(bool enhancements, JobBasedMode? mode, bool deliveryExpected, string started)
        {
            // The fake keeps the set value, so the manager reads this toggle back.
            _toggles.Object.PickUpMyDeliveryEnhancementsOn = enhancements;
            var pickUp = Fake<IPickUpMyDeliveryManager>.Create();
            var jobBased = Fake<IOtaManager>.Create();
            var collectionCode = Fake<ICollectionCodeConfigurationService>.Create()
                .On(nameof(ICollectionCodeConfigurationService.IsJobBasedSettingOn), mode != null)
                .On(nameof(ICollectionCodeConfigurationService.GetJobBasedMode), mode);
            var deliveries = Fake<IDeliveryInfoService>.Create()
                .On(nameof(IDeliveryInfoService.GetLatestDeliveryAsync), deliveryExpected ? new Delivery() : null);

            await new CollectionManager(Fake<ILogger>.Create().Object, deliveries.Object, _toggles.Object, pickUp.Object,
                Fake<IAnalyticsAdapter>.Create().Object, Fake<INavigationService>.Create().Object, _pages.Object, jobBased.Object,
                collectionCode.Object).StartPickupMyDelivery();

            // Exactly one call across all three fakes, so only the chosen flow was started and
            // nothing else was touched.
            var calls = pickUp.Calls.Concat(jobBased.Calls).Concat(_pages.Calls).ToArray();
            Assert.Equal(new[] { started }, calls);
        }

        [Theory]
        [InlineData(FindNearbyLocksComplete.FindLocksResult.Unavailable, nameof(IPageBuilder.PickUpMyDeliveryBluetoothIsNotAvailablePage))]
        [InlineData(FindNearbyLocksComplete.FindLocksResult.Timeout, nameof(IPageBuilder.PickupMyDeliveryErrorPage))]
        [InlineData(FindNearbyLocksComplete.FindLocksResult.Success, nameof(IPageBuilder.PickUpMyDeliveryLockersFoundPage))]
        public async Task ScanResult_ChoosesThePageShown(FindNearbyLocksComplete.FindLocksResult result, string page)
        {
            // A one-entry list. With it, StartAsync shows the locker search page.
            var locks = new AppLocks { All = new List<EvdaFen.AppLockAccess.IAppLockModel> { null } };
            _lockController.On(nameof(ILockController.Locks), locks);
            var manager = Manager();
            await manager.StartAsync();
            Assert.Equal(nameof(IPageBuilder.PickUpMyDeliveryLockerSearchPage), LastPage);

            var lockController = (LockController)RuntimeHelpers.GetUninitializedObject(typeof(LockController));
            // A timeout carries no locks.
            _messagingCenter.Send(lockController, nameof(FindNearbyLocksComplete), new FindNearbyLocksComplete(result, result == FindNearbyLocksComplete.FindLocksResult.Timeout ? null : locks));

            // The scan result is handled asynchronously. Polling up to 100 times at 50 ms gives it
            // about 5 s to move off the search page.
            for (var i = 0; i < 100 && LastPage == nameof(IPageBuilder.PickUpMyDeliveryLockerSearchPage); i++)
            {
                await Task.Delay(50);
            }
            Assert.Equal(page, LastPage);
        }

        [Fact]
        public async Task OpenedDoors_WaitForTheDoorToClose_ThenTheNextDoor_ThenComplete()
        {
            var manager = Manager();
            DoorResult(DoorOpenResult.Success);

            await manager.OpenLockersAsync();
            // The engineer collection doors are set before any door is opened.
            Assert.Contains(nameof(IDynamicDoorService.SetEngineerCollectionDoorsToOpenAsync), _doors.Calls);
            Assert.Equal(nameof(IPageBuilder.PickUpMyDeliveryLockerOpenPage), LastPage);

            // The door is still open, so the user is asked to close it first.
            await manager.OpeningCompleteAsync(true);
            Assert.Equal(nameof(IPageBuilder.PickUpMyDeliveryDoorStillOpenPage), LastPage);

            DoorClosed();
            // NoMoreDoors is queued only after the door closes, so the next door is fetched only
            // then, and this result ends the run.
            DoorResult(DoorOpenResult.NoMoreDoors);
            await manager.OpeningCompleteConfirmedAsync();
            Assert.Equal(nameof(IPageBuilder.PickUpMyDeliveryCompletePage), LastPage);
        }

        [Theory]
        [InlineData(DoorOpenResult.Error)]
        [InlineData(DoorOpenResult.UnableToConnect)]
        [InlineData(DoorOpenResult.NoLongerAvailableForOperation)]
        public async Task AFailedDoor_IsSkipped_AndTheRunEndsOnTheErrorPage(DoorOpenResult failure)
        {
            var manager = Manager();
            DoorResult(failure);
            // The queue is empty afterwards, so the failed door didn't stop the run: the next door
            // was still fetched.
            DoorResult(DoorOpenResult.NoMoreDoors);

            await manager.OpenLockersAsync();

            Assert.Empty(_doorResults);
            Assert.Equal(nameof(IPageBuilder.PickUpMyDeliveryErrorOpeningLockersPage), LastPage);
        }

        [Fact]
        public async Task StoppingWhileOpening_CancelsTheDoorService_AndReturnsToTheLockersFound()
        {
            var manager = Manager();
            var pending = new TaskCompletionSource<SiteDoorLockOpenResult>();
            // The pending result holds OpenLockersAsync on the opening page until it is set.
            _doorResults.Enqueue(pending.Task);

            // This is deliberately not awaited, so the stop can happen mid-open.
            var opening = manager.OpenLockersAsync();
            Assert.Equal(nameof(IPageBuilder.PickUpMyDeliveryLockerOpeningPage), LastPage);

            await manager.StopOpeningAsync();
            Assert.Contains(nameof(IDynamicDoorService.CancelOpening), _doors.Calls);
            Assert.Equal(nameof(IPageBuilder.PickUpMyDeliveryLockersFoundPage), LastPage);

            // A late Cancelled result must not move the flow off the lockers found page.
            pending.SetResult(new SiteDoorLockOpenResult(DoorOpenResult.Cancelled));
            await opening;
            Assert.Equal(nameof(IPageBuilder.PickUpMyDeliveryLockersFoundPage), LastPage);
        }

        /// <summary>
        /// The locker-open page gets the door and the manager as one (result, manager) pair.
        /// </summary>
        [Fact]
        public async Task LockerOpenPage_TakesTheManagerFromItsPair_AndVerifyEndsTheFlowOnVerifyCollections()
        {
            var manager = Manager();
            var viewModel = new LockerOpenPageViewModel { Logger = Fake<ILogger>.Create().Object };

            viewModel.Init(new Tuple<SiteDoorLockOpenResult, IPickUpMyDeliveryManager>(new SiteDoorLockOpenResult(3, "14119", DoorOpenResult.Success), manager));
            viewModel.VerifyCommand.Execute(null);
            // Yields once so the command's asynchronous work reaches the page builder before the
            // asserts.
            await Task.Yield();

            // "14119" is the bank passed in the pair's result.
            Assert.Contains("14119", viewModel.LockerBankTitle);
            Assert.Equal(nameof(IPageBuilder.VerifyCollections), LastPage);
        }
    }
}
