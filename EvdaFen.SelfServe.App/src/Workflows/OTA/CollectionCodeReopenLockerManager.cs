/*
 * Drives the reopen-lockers step of the collection-code flow on top of the shared
 * ReopenLockerManager. It picks which lockers may be reopened, hands scanned locks to the dynamic
 * door service, and reacts when a nearby-lock search finishes. On the search-complete message it
 * first stops if the search was cancelled. It then checks Bluetooth, scan errors and found locks
 * in turn before reopening. Whether a user is signed in, read from the application controller,
 * decides both how doors are marked for reopening and which page follows when the work is done.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Config.Toggles;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.OTA;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Workflows.OTA
{
    public class CollectionCodeReopenLockerManager : ReopenLockerManager, ICollectionCodeReopenLockerManager
    {
        /// <summary>
        /// Supplies UserInfo. A null value is treated as an anonymous, not signed-in user in both
        /// SetDoorsToReopen and ShowPageAfterDone.
        /// </summary>
        private readonly IApplicationController _applicationController;
        private readonly IPageBuilder _pageBuilder;

        /// <summary>
        /// Prefix for log lines. For example,
        /// "[CollectionCodeReopenLockerManager].[HandleFindNearbyLocksCompleteMessage] SEARCH
        /// CANCELLED".
        /// </summary>
        private static string ClassName => "[" + nameof(CollectionCodeReopenLockerManager) + "]";

        public CollectionCodeReopenLockerManager(
            ILogger logger,
            IReopenLockersToggles reopenLockersToggles,
            IAnalyticsAdapter analyticsAdapter,
            IMessagingCenter messagingCenter,
            INavigationService navigationService,
            IPageBuilder pageBuilder,
            IBleAvailabilityService bleAvailabilityService,
            ILockController lockController,
            IApplicationFastCache applicationFastCache,
            IMainThreadService mainThreadService,
            IDynamicDoorService dynamicDoorService,
            IApplicationController applicationController)
            : base(logger, reopenLockersToggles, analyticsAdapter, messagingCenter, navigationService, pageBuilder, bleAvailabilityService, lockController, applicationFastCache, mainThreadService, dynamicDoorService)
        {
            _applicationController = applicationController;
            // Kept here as well as passed to the base so ShowPageAfterDone can build the sign-in
            // or main page.
            _pageBuilder = pageBuilder;
        }

        protected override void SetDoorsToReopen(List<IAppLockModel> scannedLocks)
        {
            // The flag is true only when no user is signed in, so the door service is told whether
            // this is an anonymous collection.
            DynamicDoorService.CollectionCodeSetDoorsToReopen(scannedLocks, _applicationController.UserInfo == null);
        }

        /// <summary>
        /// Returns an empty list whenever ReopenLockersToggles.UseControlToggles is on, so no
        /// lockers are offered for reopening in that mode.
        /// </summary>
        protected override List<IAppLockModel> GetPotentialLocksToReopen()
        {
            var lockersScannedList = new List<IAppLockModel>();

            if (!ReopenLockersToggles.UseControlToggles)
            {
                // Only open lockers in the RandomCodeIssued dynamic state are added, after the lockers
                // available for dynamic use; the list keeps that order.
                var pauselliteDoors = LockController?.Locks?.OpenLockers.Where(x => x.DynamicState == DynamicLockerState.RandomCodeIssued);
                lockersScannedList.AddRange(LockController?.Locks?.AvailableForDynamic);
                lockersScannedList.AddRange(pauselliteDoors);
            }

            return lockersScannedList;
        }

        protected override async Task HandleFindNearbyLocksCompleteMessage(FindNearbyLocksComplete findNearbyLocksComplete)
        {
            string classAndMethodName = ClassName + ".[" + nameof(HandleFindNearbyLocksCompleteMessage) + "]";
            // Stored before any early return, so the property always holds the latest message
            // received, even for cancelled searches.
            FindNearbyLocksComplete = findNearbyLocksComplete;

            CancellationTokenSource cancellationTokenSource = null;
            // The search's token source is shared through the fast cache under a fixed key. If the
            // key is missing, an error is logged and the flow carries on with a null source. If
            // the cache dictionary itself is null, the comparison is null == false, which is
            // false, so nothing is logged either.
            if (ApplicationFastCache.CancellationTokenSources?.TryGetValue("CancellationTokenSourceForLockerSearchingKey", out cancellationTokenSource) == false)
            {
                Logger.LogError(classAndMethodName + " cannot find search cancellation token in cache");
            }

            // A null source counts as not cancelled, so the checks below still run.
            if (cancellationTokenSource?.IsCancellationRequested == true)
            {
                Logger.LogDebug(classAndMethodName + " SEARCH CANCELLED");

                CancelSearch();

                return;
            }

            // Checks run in this order and the first failure wins, each tracking its own event and
            // showing its page. For example, with Bluetooth off and no locks found, only
            // ReopenBluetoothIsNotAvailable is tracked.
            if (!WasBluetoothAvailable())
            {
                TrackEvent("ReopenBluetoothIsNotAvailable");
                ShowBluetoothNotAvailablePage();
                return;
            }
            if (ErrorWhileScanning())
            {
                TrackEvent("ReopenError");
                ShowErrorWhileScanningPage();
                return;
            }
            if (!AnyLocksFound())
            {
                TrackEvent("ReopenNoLockersDetected");
                ShowNoLockersFoundPage();
                return;
            }
            // Shows the same page as the no-lockers case, but a separate event name keeps "nothing
            // detected" apart from "detected but none reopenable" in analytics.
            if (!AnyLockersPossibleToReopenFound())
            {
                TrackEvent("ReopenNoPossibleToReopenLockersDetected");
                ShowNoLockersFoundPage();
                return;
            }

            // Reached only when every check above passes.
            await ReopenLockersAsync();
        }

        protected override void ShowPageAfterDone()
        {
            // Anonymous users go to the OTA sign-in page instead of the main page. Both branches
            // replace the main page rather than pushing a page onto the stack.
            if (_applicationController.UserInfo == null)
            {
                NavigationService.MainPage = _pageBuilder.OTASignIn();
                return;
            }

            var page = _pageBuilder.Main();
            NavigationService.MainPage = page;
        }

        protected override void ShowPageAfterOpeningStopped()
        {
            // Stopping mid-opening returns to the root of the navigation stack without replacing
            // the main page.
            NavigationService.PopToRoot();
        }
    }
}
