/*
 * Runs the multi-size-door returns flow: a start or restart checks the feature toggle and
 * Bluetooth, subscribes to the lock controller's FindNearbyLocksComplete message, shows the locker
 * search page and starts a scan. The completion handler goes through a chain of checks (Bluetooth,
 * scan error, any locks, connectivity, site data, available locks) and picks the next page or
 * falls back to the DropOffMyReturn flow. To choose a door, a selector service picks the best
 * potential locker, and that locker is cached in the application fast cache; OpenLock then opens
 * it under a timeout timer while listening for a DoorClosed message. The flow id, door-open state
 * and locker info live in the fast cache. Search cancellation, the open timer, the last scan
 * result and demo state are static fields shared by all instances. Under control toggles, toggle
 * values and built-in sample data replace the real services, and in demo mode the public entry
 * points only step through a fixed page sequence.
 */
using IAppLockModel = EvdaFen.AppLockAccess.IAppLockModel;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Config.Toggles;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Core.AppLocker;
using EvdaFen.SelfServe.Core.Enums;
using Setting = EvdaFen.SelfServe.Core.Enums.Setting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Workflows.DynamicReturns
{
    /// <summary>
    /// Each public method is a page action. It first checks DemoMode, and if that is set it only
    /// advances the demo page sequence, so none of the real flow logic, analytics or locker
    /// activity runs.
    /// </summary>
    public class DynamicReturnsManager : IDynamicReturnsManager
    {
        private readonly ILogger _logger;
        private readonly IMultiSizeDoorsToggles _msdToggles;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IMessagingCenter _messagingCenter;
        private readonly INavigationService _navigationService;
        private readonly IPageBuilder _pageBuilder;
        private readonly IBleAvailabilityService _bleAvailabilityService;
        private readonly IConnectivityService _connectivityService;
        private readonly ILockController _lockController;
        private readonly ILockerSearchService _lockerSearchService;
        private readonly IReturnsLockerSelectorService _returnsLockerSelectorService;
        private readonly IApplicationFastCache _applicationFastCache;
        private readonly IApplicationController _applicationController;
        private readonly IMainThreadService _mainThreadService;
        private readonly IReturnsLockerActivityService _returnsLockerActivityService;
        private readonly IBackgroundTaskStarter _backgroundTaskStarter;
        private readonly IAppConfiguration _appConfiguration;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Shared between StopSearching and the scan-complete handler to guard
        /// _searchCancellationFlag. StartScan replaces it with a fresh count-one semaphore for
        /// every scan.
        /// </summary>
        private static SemaphoreSlim _searchCancellationSemaphore;
        /// <summary>
        /// Set by whichever of StopSearching or the scan-complete handler gets through the
        /// semaphore first. After that the other one does nothing, so a scan ends either as
        /// cancelled or as handled, never both. StartScan resets it to false.
        /// </summary>
        private static bool _searchCancellationFlag;
        /// <summary>
        /// A one-shot timer created anew by each OpenLock from the configured door-opening timeout.
        /// Both HandleDoorOpening and the timer's own Elapsed handler stop it and detach the
        /// handler.
        /// </summary>
        private static System.Timers.Timer _openCancellationTimer;
        /// <summary>
        /// True once the door-opening timeout has passed with no result yet. StopOpening reads it
        /// to decide whether to pop the spinner page itself.
        /// </summary>
        private static bool _openCancellationTimerHasElapsed;
        /// <summary>
        /// The last scan result. The completion handler stores it, and the scan checks (Bluetooth,
        /// error, locks, site data, banks, potential lockers) read it. Start clears it to null for
        /// a new flow.
        /// </summary>
        private static FindNearbyLocksComplete _findNearbyLocksComplete;
        /// <summary>
        /// Static, so setting the DemoMode property on one instance switches every instance.
        /// </summary>
        private static bool _demoMode = false;
        /// <summary>
        /// The current step of the demo walkthrough. DoDemoMode advances it, and Start resets it to
        /// Unknown.
        /// </summary>
        private static DemoModePage _demoModePage = DemoModePage.Unknown;

        /// <summary>
        /// Steps of the demo walkthrough. DoDemoMode moves through them in the order its switch
        /// assigns, which is not the declaration order.
        /// </summary>
        private enum DemoModePage
        {
            Unknown,
            BluetoothIsNotAvailable,
            LockerSearchMsd,
            Error,
            NoLockersFoundMsd,
            OtherLockerBanksMsd,
            NoAvailableLockersMsd,
            SuitableReturnDoor,
            ReturnsSpinner,
            ReturnsLockerOpenPage,
            VerifyReturnsLockerOpenPage,
            VerifyReturnsPage,
            DoorStillOpen,
            NotSuitableDoorStillOpen,
            LockerFoundMsd,
            LockerNotSuitable,
            LockersFound,
            ReturnsLockerSearchMsd,
            ReturnsComplete
        }

        /// <summary>
        /// Prefix for log method ids. For example, Start logs with
        /// "[DynamicReturnsManager].[Start]".
        /// </summary>
        private static string ClassName => $"[{nameof(DynamicReturnsManager)}]";

        /// <summary>
        /// Kept in the fast cache, not in this instance. It is set true on a successful open and
        /// false at BeginReturn and when the DoorClosed message arrives.
        /// </summary>
        private bool DoorOpen
        {
            get => _applicationFastCache.DynamicReturnsDoorOpen;
            set => _applicationFastCache.DynamicReturnsDoorOpen = value;
        }

        /// <summary>
        /// Ties analytics and locker activity to one returns flow. Start assigns a new Guid and
        /// Reset clears it, and members that read .Value throw InvalidOperationException while it
        /// is null.
        /// </summary>
        private Guid? DynamicReturnsFlowId
        {
            get => _applicationFastCache.DynamicReturnsFlowId;
            set => _applicationFastCache.DynamicReturnsFlowId = value;
        }

        /// <summary>
        /// The locker details that GetSmallestPotentialLocker searches to map the selector's lock
        /// id to a LockerInfo. Under control toggles, GetSiteData fills it from sample data or sets
        /// it to null.
        /// </summary>
        private List<LockerInfo> LockerInfoAtCurrentSites
        {
            get => _applicationFastCache.LockerInfoAtCurrentSites;
            set => _applicationFastCache.LockerInfoAtCurrentSites = value;
        }

        /// <summary>
        /// Reads and writes the static flag, so the value is shared process-wide rather than held
        /// per manager.
        /// </summary>
        public bool DemoMode
        {
            get => _demoMode;
            set => _demoMode = value;
        }

        /// <summary>
        /// Only stores the injected services. No subscription, timer or cache change happens until
        /// a flow method is called.
        /// </summary>
        public DynamicReturnsManager(
            ILogger logger,
            IMultiSizeDoorsToggles msdToggles,
            IAnalyticsAdapter analyticsAdapter,
            IMessagingCenter messagingCenter,
            INavigationService navigationService,
            IPageBuilder pageBuilder,
            IBleAvailabilityService bleAvailabilityService,
            IConnectivityService connectivityService,
            ILockController lockController,
            ILockerSearchService lockerSearchService,
            IReturnsLockerSelectorService returnsLockerSelectorService,
            IApplicationFastCache applicationFastCache,
            IApplicationController applicationController,
            IMainThreadService mainThreadService,
            IReturnsLockerActivityService returnsLockerActivityService,
            IBackgroundTaskStarter backgroundTaskStarter,
            IAppConfiguration appConfiguration,
            ISettingsService settingsService)
        {
            var methodId = ClassName + ".[CTOR]";
            logger.LogDebug($"{methodId} Entered method");

            _logger = logger;
            _msdToggles = msdToggles;
            _analyticsAdapter = analyticsAdapter;
            _messagingCenter = messagingCenter;
            _navigationService = navigationService;
            _pageBuilder = pageBuilder;
            _bleAvailabilityService = bleAvailabilityService;
            _connectivityService = connectivityService;
            _lockController = lockController;
            _lockerSearchService = lockerSearchService;
            _returnsLockerSelectorService = returnsLockerSelectorService;
            _applicationFastCache = applicationFastCache;
            _applicationController = applicationController;
            _mainThreadService = mainThreadService;
            _returnsLockerActivityService = returnsLockerActivityService;
            _backgroundTaskStarter = backgroundTaskStarter;
            _appConfiguration = appConfiguration;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Begins a fresh flow: it creates a new flow id, forgets the previous scan result, records
        /// the start, clears expired locker activity and runs BeginReturn. In demo mode it restarts
        /// the walkthrough from Unknown instead.
        /// </summary>
        public async Task Start()
        {
            if (DemoMode)
            {
                _demoModePage = DemoModePage.Unknown;
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[Start]";

            _logger.LogDebug($"{methodId} Entered method");

            // Must be set before the analytics call below and before BeginReturn, since
            // ValidateBeginReturn throws without a flow id.
            DynamicReturnsFlowId = Guid.NewGuid();
            _findNearbyLocksComplete = null;

            _logger.LogDebug($"{methodId} Generated new Returns Flow Id: [{DynamicReturnsFlowId}]");

            _analyticsAdapter.TrackReturnsStart(DynamicReturnsFlowId.Value);

            FlushLockerActivity();

            await BeginReturn();
        }

        /// <summary>
        /// Retries after the Bluetooth page and keeps the current flow id, so analytics and locker
        /// activity stay tied to the same flow.
        /// </summary>
        public async Task StartAgainFromBluetoothNotAvailable()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[StartAgainFromBluetoothNotAvailable]";

            _logger.LogDebug($"{methodId} Entered method");

            FlushLockerActivity();

            await BeginReturn();
        }

        /// <summary>
        /// Retries after a search-again action within the same flow id, with no extra analytics
        /// event.
        /// </summary>
        public async Task StartAgainFromSearchAgain()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[StartAgainFromSearchAgain]";

            _logger.LogDebug($"{methodId} Entered method");

            FlushLockerActivity();
            await BeginReturn();
        }

        /// <summary>
        /// Retries from the helper page. It records the helper-page search-again event before
        /// clearing expired activity and rescanning in the same flow.
        /// </summary>
        public async Task StartAgainFromHelperPage()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[StartAgainFromHelperPage]";

            _logger.LogDebug($"{methodId} Entered method");

            _analyticsAdapter.TrackReturnsHelperPageSearchAgain(DynamicReturnsFlowId);

            FlushLockerActivity();

            await BeginReturn();
        }

        /// <summary>
        /// Ends the flow without a cancel event: Reset clears the flow id and returns to the main
        /// page.
        /// </summary>
        public void Done()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[Done]";

            _logger.LogDebug($"{methodId} Entered method");

            Reset();
        }

        /// <summary>
        /// Records the cancel against the flow id before Reset clears it. Calling Reset first would
        /// make DynamicReturnsFlowId.Value throw.
        /// </summary>
        public void Cancel()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[Cancel]";

            _logger.LogDebug($"{methodId} Entered method");

            _analyticsAdapter.TrackReturnsCancel(DynamicReturnsFlowId.Value);

            Reset();
        }

        /// <summary>
        /// Cancel from an opened door. If the door is still open, the Cancelled code is kept in the
        /// cache and the close-the-door page is shown, and TryAgainFromNotSuitableDoorStillOpen
        /// finishes the cancel later. Otherwise the flow is cancelled at once, and the locker state
        /// update is skipped only when control toggles report potential doors.
        /// </summary>
        public void CancelOpenedLocker()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[CancelOpenedLocker]";

            _logger.LogDebug($"{methodId} Entered method");

            if (CheckOpenedDoorStillOpen())
            {
                _logger.LogDebug($"{methodId} Displaying NotSuitableDoorStillOpenPage");

                // TryAgainFromNotSuitableDoorStillOpen reads this back and calls Cancel rather
                // than searching again.
                _applicationFastCache.DynamicReturnsOpenedLockerNotSuitableCode = ReturnsLockerActivityCode.Cancelled;

                _navigationService.Display(_pageBuilder.NotSuitableDoorStillOpen());
            }
            else
            {
                if (_msdToggles.UseControlToggles && _msdToggles.OneOrMorePotentialDoors)
                {
                    Cancel();
                }
                else
                {
                    TryUpdateLockerState(ReturnsLockerActivityCode.Cancelled, _applicationFastCache.DynamicReturnsAppLockWrapperToOpen.LockerId);
                    Cancel();
                }
            }
        }

        /// <summary>
        /// Leaves the returns flow for site lookup without calling Reset, so the flow id stays set
        /// and later analytics can still use it.
        /// </summary>
        public void FindOtherLocations()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[FindOtherLocations]";

            _logger.LogDebug($"{methodId} Entered method");

            _analyticsAdapter.TrackReturnsFindOtherLocations(DynamicReturnsFlowId.Value);

            _navigationService.PopToRootAndDisplay(_pageBuilder.SiteLookup());
        }

        /// <summary>
        /// Opens the door cached by GetSmallestPotentialLocker. The timeout timer starts first, so
        /// StopOpening can tell whether the timeout passed. The DoorClosed subscription lets
        /// ReturnComplete and CheckOpenedDoorStillOpen see the door close. The spinner page names
        /// the site external id while the open runs.
        /// </summary>
        public async Task OpenLock()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[OpenLock]";

            _logger.LogDebug($"{methodId} Entered method");

            // Cleared before the new timer starts, so a flag left from an earlier open attempt
            // does not count for this one.
            _openCancellationTimerHasElapsed = false;

            _openCancellationTimer = new System.Timers.Timer(_appConfiguration.DoorOpeningTimeoutDurationMilliseconds);
            _openCancellationTimer.Elapsed += OpenCancellationTimer_Elapsed;
            // With AutoReset false the timer fires at most once per OpenLock.
            _openCancellationTimer.AutoReset = false;
            _openCancellationTimer.Start();

            // A one-shot handler: it unsubscribes on the first DoorClosed it receives and marks
            // the door closed for the door-still-open checks.
            _messagingCenter.Subscribe<DynamicDoorService>(this, "DoorClosed", (message) =>
            {
                _logger.LogDebug($"{nameof(DynamicReturnsManager)}.ctor Subscription for [{nameof(DynamicDoorService)}] invoked for message id NO GUID IN THIS MESSAGE YET.");

                 _logger.LogDebug($"{methodId} Unsubscribing from DoorServiceDoorClosed message");
                _messagingCenter.Unsubscribe<DynamicDoorService>(
                    this,
                    "DoorClosed");

                DoorOpen = false;
            });

            // Reads the wrapper cached when the door was chosen. The same LockerInfo feeds the
            // spinner text and the simulated open result.
            var lockerInfo = _applicationFastCache.DynamicReturnsAppLockWrapperToOpen.LockerInfo;

            _navigationService.Display(_pageBuilder.ReturnsSpinnerPage(string.Format(Resources.ReturnItems_LockerBank_Number, lockerInfo.SiteExternalId)));

            if (_msdToggles.UseControlToggles)
            {
                // Under toggles, the open is simulated: after 3 seconds, the DoorOpened toggle
                // picks either Success or NoMoreDoors.
                await Task.Delay(3000);
                
                if (_msdToggles.DoorOpened)
                {
                    HandleDoorOpening(new SiteDoorLockOpenResult(
                        lockerInfo.DoorNumber,
                        lockerInfo.SiteExternalId,
                        DoorOpenResult.Success));
                }
                else
                {
                    HandleDoorOpening(new SiteDoorLockOpenResult(
                        lockerInfo.DoorNumber,
                        lockerInfo.SiteExternalId,
                        DoorOpenResult.NoMoreDoors));
                }
            }
            else
            {
                // The real path: it prepares the lock controller with the chosen lock id, then
                // opens. The result goes through the same HandleDoorOpening as the simulated one.
                await _lockController.PrepareToOpenDynamicDoorForReturn(_applicationFastCache.DynamicReturnsAppLockWrapperToOpen.LockerId);
                HandleDoorOpening(await _lockController.OpenNextDoorAsync(true));
            }
        }

        /// <summary>
        /// The user rejected the offered door as too small before it was opened. It is recorded as
        /// TooSmall activity, and the next choice is sent as an update message to the page already
        /// shown (firstTime false) rather than pushed as a new page.
        /// </summary>
        public async Task PotentialLockerNotSuitable(SuitableLockerFoundResult lockerFoundResult)
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[PotentialLockerNotSuitable]";

            _logger.LogDebug($"{methodId} potential locker not suitable (too small)");

            if (lockerFoundResult == null)
            {
                _logger.LogError($"{methodId} null lockerFoundResult not allowed");
                throw new ArgumentNullException(nameof(lockerFoundResult));
            }

            // A null door number or size category is sent to analytics as -1.
            _analyticsAdapter.TrackReturnsPotentialLockerNotSuitable(
                DynamicReturnsFlowId.Value,
                lockerFoundResult.SiteExternalId,
                lockerFoundResult.DoorNumber ?? -1,
                lockerFoundResult.LockId,
                lockerFoundResult.DoorSizeCategory ?? -1);

            AddReturnsLockerActivity(lockerFoundResult, ReturnsLockerActivityCode.TooSmall);

            await ProcessPotentialReturnsLockers(false);
        }

        /// <summary>
        /// Handles the reason chosen after an opened door proved unsuitable; Accepted and Cancelled
        /// are refused as reasons. If the door is still open, the reason is held in the cache and
        /// the close-door page is shown. Otherwise the locker state update is requested (only
        /// without control toggles) and a new search begins in the same flow.
        /// </summary>
        public async Task TryAgainFromLockerNotSuitable(SuitableLockerFoundResult lockerFoundResult, ReturnsLockerActivityCode lockerActivityCode)
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[TryAgainFromLockerNotSuitable]";

            if (lockerFoundResult == null)
            {
                _logger.LogError($"{methodId} Null lockerFoundResult not supported");
                throw new ArgumentNullException(nameof(lockerFoundResult));
            }

            _logger.LogDebug($"{methodId} locker not suitable reason selected - LockerActivtyCode : [{lockerActivityCode}] - LockerFoundResult : [{lockerFoundResult}]");

            if (lockerActivityCode == ReturnsLockerActivityCode.Accepted || lockerActivityCode == ReturnsLockerActivityCode.Cancelled)
            {
                _logger.LogError($"{methodId} Accepted and Cancelled not valid Activity Codes for Not Suitable Lockers");

                throw new ArgumentException("Accepted and Cancelled not valid Activity Codes for Not Suitable Lockers");
            }

            _analyticsAdapter.TrackReturnsOpenedLockerIsNotSuitable(
                DynamicReturnsFlowId.Value,
                lockerFoundResult.SiteExternalId,
                lockerFoundResult.DoorNumber ?? -1,
                lockerFoundResult.LockId,
                lockerFoundResult.DoorSizeCategory ?? -1,
                lockerActivityCode);

            // The activity is recorded in both branches, so the rejection counts before the next
            // search even while the door is still open.
            AddReturnsLockerActivity(lockerFoundResult, lockerActivityCode);

            if (CheckOpenedDoorStillOpen())
            {
                _logger.LogDebug($"{methodId} Displaying NotSuitableDoorStillOpenPage");

                // Kept so that TryAgainFromNotSuitableDoorStillOpen can apply the same code once
                // the door is closed.
                _applicationFastCache.DynamicReturnsOpenedLockerNotSuitableCode = lockerActivityCode;

                _navigationService.Display(_pageBuilder.NotSuitableDoorStillOpen());
            }
            else
            {
                // Under control toggles no locker state update is requested here.
                if (!_msdToggles.UseControlToggles)
                {
                    TryUpdateLockerState(lockerActivityCode, lockerFoundResult.LockId);
                }
               
                await TryAgain();
            }
        }

        /// <summary>
        /// Ends the verify step by returning to root and showing the Returns page. The flow id
        /// stays set.
        /// </summary>
        public void VerifyReturn()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[VerifyReturn]";

            _logger.LogDebug($"{methodId} verify flow completed, navigate to verify returns process");

            _analyticsAdapter.TrackReturnsVerifyFlowCompleted(DynamicReturnsFlowId.Value);

            _navigationService.PopToRootAndDisplay(_pageBuilder.Returns());
        }

        /// <summary>
        /// Completes only when the door is known to be closed, either confirmed by the user or
        /// reported closed by the door-open state (the toggle or DoorOpen). For example,
        /// lockerConfirmedClosed false with DoorOpen true shows DoorStillOpen, while
        /// lockerConfirmedClosed true completes even if DoorOpen is still true.
        /// </summary>
        public void ReturnComplete(bool lockerConfirmedClosed)
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[ReturnComplete]";

            _logger.LogDebug($"{methodId} locker confirmed closed [{lockerConfirmedClosed}]");

            bool doorStillOpen;

            if (_msdToggles.UseControlToggles)
            {
                doorStillOpen = _msdToggles.DoorStillOpen;

                _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles - door still open [{doorStillOpen}]");
            }
            else
            {
                doorStillOpen = DoorOpen;

                _logger.LogDebug($"{methodId} Using lock status - door still open [{doorStillOpen}]");
            }

            if (!lockerConfirmedClosed && doorStillOpen)
            {
                _logger.LogDebug($"{methodId} Displaying DoorStillOpenPage");

                _analyticsAdapter.TrackReturnsDoorStillOpen(DynamicReturnsFlowId.Value);

                _navigationService.Display(_pageBuilder.DoorStillOpen());
            }
            else
            {
                // The accepted door is the one cached when it was chosen, and it is recorded as
                // Accepted activity for this flow.
                var result = BuildSuitableLockerFoundResultForCurrentLocker();

                AddReturnsLockerActivity(result, ReturnsLockerActivityCode.Accepted);

                _logger.LogDebug($"{methodId} Displaying ReturnsComplete");

                _analyticsAdapter.TrackReturnsComplete(DynamicReturnsFlowId.Value);

                _navigationService.Display(_pageBuilder.ReturnsComplete());
            }
        }

        /// <summary>
        /// Runs once the user has closed a door left open with a not-suitable or cancel code held
        /// in the cache. It applies the locker state update for that code (skipped under control
        /// toggles with potential doors). It then cancels if the code was Cancelled and searches
        /// again otherwise.
        /// </summary>
        public async Task TryAgainFromNotSuitableDoorStillOpen()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[TryAgainFromNotSuitableDoorStillOpen]";

            _logger.LogDebug($"{methodId} Locker Confirmed Closed");

            if (_msdToggles.UseControlToggles && _msdToggles.OneOrMorePotentialDoors)
            {
                _logger.LogDebug($"{methodId} using MultiSizeDoorsControlToggles and One Or More Potential Doors On - no Lockerstate update");
            }
            else
            {
                TryUpdateLockerState(
                    _applicationFastCache.DynamicReturnsOpenedLockerNotSuitableCode,
                    _applicationFastCache.DynamicReturnsAppLockWrapperToOpen.LockerId);
            }
            
            // The held code chooses the exit: Cancelled ends the flow, and any other reason starts
            // a new search with the same flow id.
            if (_applicationFastCache.DynamicReturnsOpenedLockerNotSuitableCode == ReturnsLockerActivityCode.Cancelled)
            {
                Cancel();
            }
            else
            {
                await TryAgain();
            }
        }

        /// <summary>
        /// Shows the reason picker for the door currently cached for opening, described by
        /// BuildSuitableLockerFoundResultForCurrentLocker.
        /// </summary>
        public void RequestLockerNotSuitableReason()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[RequestLockerNotSuitableReason]";

            _logger.LogDebug($"{methodId} Locker Not Suitable - selected");

            _navigationService.Display(_pageBuilder.LockerNotSuitable(BuildSuitableLockerFoundResultForCurrentLocker()));
        }

        /// <summary>
        /// Moves to the verify page for the cached door, with no analytics event.
        /// </summary>
        public void ContinueToVerifyReturn()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }
            var lockerFoundResult = BuildSuitableLockerFoundResultForCurrentLocker();

            _navigationService.Display(_pageBuilder.VerifyReturnsPage(lockerFoundResult));
        }

        /// <summary>
        /// Starts another return in the same flow. It throws DynamicReturnsManagerException before
        /// any analytics if Reset has already cleared the flow id.
        /// </summary>
        public async Task StartAgainFromReturnMoreItems()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[StartAgainFromReturnMoreItems]";

            _logger.LogDebug($"{methodId} Return More Items - selected");

            if (!DynamicReturnsFlowId.HasValue)
            {
                _logger.LogDebug($"{methodId} No Returns Flow Id - throwing exception");

                throw new DynamicReturnsManagerException($"Cannot start again - there is no flow id to try again with");
            }

            _analyticsAdapter.TrackReturnsReturnMoreItems(DynamicReturnsFlowId.Value);

            FlushLockerActivity();

            await BeginReturn();
        }

        /// <summary>
        /// The user stopped the search. If this call gets the semaphore before the handler has
        /// processed a result, it cancels the search token and marks the scan as finished, so the
        /// handler skips the result when it arrives.
        /// </summary>
        public void StopSearching()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[StopSearching]";

            _logger.LogDebug($"{methodId} Stopping locker search");

            var showingLockerNotNearbyPage = false;

            // Non-blocking attempt on the shared semaphore. It is created only in StartScan, so this
            // call needs a scan to have begun. While the completion handler holds it, that handler
            // sets the flag, so the stop does nothing.
            if (!_searchCancellationSemaphore.Wait(0))
            {
                return;
            }

            if (!_searchCancellationFlag)
            {
                showingLockerNotNearbyPage = true;
                TryCancel("CancellationTokenSourceForLockerSearchingKey");
                _searchCancellationFlag = true;
            }

            _searchCancellationSemaphore.Release();

            // Reset is queued to the main thread only after Release, so the semaphore is not held
            // while pages change.
            if (showingLockerNotNearbyPage)
            {
                _mainThreadService.RunOnMainThread(Reset);
            }
        }

        /// <summary>
        /// Cancels the opening token. Only when the timeout has already passed does this method pop
        /// the spinner page itself. Otherwise no page is popped here, and HandleDoorOpening pops it
        /// if a Cancelled result arrives.
        /// </summary>
        public void StopOpening()
        {
            if (DemoMode)
            {
                DoDemoMode();
                return;
            }

            var methodId = ClassName + ".[StopOpening]";

            _logger.LogDebug($"{methodId} Stopping locker open");

            TryCancel("CancellationTokenSourceForLockerOpeningKey");

            if (_openCancellationTimerHasElapsed)
            {
                _mainThreadService.RunOnMainThread(() =>
                {
                    _navigationService.PopAsync();
                });
            }
        }

        /// <summary>
        /// Each call shows the page for the current step and advances _demoModePage, so repeated
        /// calls to any public method walk a fixed loop. The loop runs: Bluetooth not available,
        /// locker search, error, no lockers, other banks, no available lockers, suitable door,
        /// spinner, verify open, verify, locker open, not suitable, door still open, not-suitable
        /// door still open, complete, then the main page and back to Unknown.
        /// </summary>
        private void DoDemoMode()
        {
            // A fixed sample door built from door number 11, site external id "12345", lock id
            // 1234 and size category 2.
            var sampleLocker = new SuitableLockerFoundResult(11, "12345", 1234, 2);

            switch (_demoModePage)
            {
                case DemoModePage.Unknown:
                    ShowBluetoothNotAvailablePage();
                    _demoModePage = DemoModePage.BluetoothIsNotAvailable;
                    break;
                case DemoModePage.BluetoothIsNotAvailable:
                    _navigationService.PopToRootAndDisplay(_pageBuilder.LockerSearchMsdPage());
                    _demoModePage = DemoModePage.LockerSearchMsd;
                    break;
                case DemoModePage.LockerSearchMsd:
                    ShowErrorWhileScanningPage();
                    _demoModePage = DemoModePage.Error;
                    break;
                case DemoModePage.Error:
                    ShowNoLockersFoundPage();
                    _demoModePage = DemoModePage.NoLockersFoundMsd;
                    break;
                case DemoModePage.NoLockersFoundMsd:
                    // With DemoMode set, GetAvailableDoorsAtSitesNotFoundInScan returns its two
                    // fixed sample banks without touching the scan result.
                    var lockerBanks = GetAvailableDoorsAtSitesNotFoundInScan();
                    ShowOtherLockerBanks(lockerBanks);
                    _demoModePage = DemoModePage.OtherLockerBanksMsd;
                    break;
                case DemoModePage.OtherLockerBanksMsd:
                    ShowNoAvailableLockersFound();
                    _demoModePage = DemoModePage.NoAvailableLockersMsd;
                    break;
                case DemoModePage.NoAvailableLockersMsd:
                    var lockerResult = new SuitableLockerFoundResult(11, "12345", 1234, 2);
                    _navigationService.PopToRootAndDisplay(_pageBuilder.SuitableReturnDoor(lockerResult));
                    _demoModePage = DemoModePage.SuitableReturnDoor;
                    break;
                case DemoModePage.SuitableReturnDoor:
                    _navigationService.Display(_pageBuilder.ReturnsSpinnerPage(string.Format(Resources.ReturnItems_LockerBank_Number, "12345")));
                    _demoModePage = DemoModePage.ReturnsSpinner;
                    break;
                case DemoModePage.ReturnsSpinner:
                    _navigationService.PopToRootAndDisplay(_pageBuilder.VerifyReturnsLockerOpenPage(sampleLocker));
                    _demoModePage = DemoModePage.VerifyReturnsLockerOpenPage;
                    break;
                case DemoModePage.VerifyReturnsLockerOpenPage:
                    _navigationService.PopToRootAndDisplay(_pageBuilder.VerifyReturnsPage(sampleLocker));
                    _demoModePage = DemoModePage.VerifyReturnsPage;
                    break;
                case DemoModePage.VerifyReturnsPage:
                    _navigationService.PopToRootAndDisplay(_pageBuilder.ReturnsLockerOpenPage(sampleLocker));
                    _demoModePage = DemoModePage.ReturnsLockerOpenPage;
                    break;
                case DemoModePage.ReturnsLockerOpenPage:
                    _navigationService.Display(_pageBuilder.LockerNotSuitable(sampleLocker));
                    _demoModePage = DemoModePage.LockerNotSuitable;
                    break;
                case DemoModePage.LockerNotSuitable:
                    _navigationService.Display(_pageBuilder.DoorStillOpen());
                    _demoModePage = DemoModePage.DoorStillOpen;
                    break;
                case DemoModePage.DoorStillOpen:
                    _navigationService.Display(_pageBuilder.NotSuitableDoorStillOpen());
                    _demoModePage = DemoModePage.NotSuitableDoorStillOpen;
                    break;
                case DemoModePage.NotSuitableDoorStillOpen:
                    _navigationService.Display(_pageBuilder.ReturnsComplete());
                    _demoModePage = DemoModePage.ReturnsComplete;
                    break;
                // The last step replaces the main page and wraps back to Unknown, so the next call
                // starts the loop again.
                case DemoModePage.ReturnsComplete:
                    var page = _pageBuilder.Main();
                    _navigationService.MainPage = page;
                    _demoModePage = DemoModePage.Unknown;
                    break;
            }
        }

        /// <summary>
        /// Searches again within the same flow. It throws DynamicReturnsManagerException when the
        /// flow id has been cleared, before recording the retry.
        /// </summary>
        private async Task TryAgain()
        {
            var methodId = ClassName + ".[TryAgain]";

            _logger.LogDebug($"{methodId} Entered method");

            if (!DynamicReturnsFlowId.HasValue)
            {
                _logger.LogDebug($"{methodId} No Returns Flow Id - throwing exception");

                throw new DynamicReturnsManagerException($"Cannot try again - there is no flow id to try again with");
            }

            _analyticsAdapter.TrackReturnsTryAgain(DynamicReturnsFlowId.Value);

            await BeginReturn();
        }

        /// <summary>
        /// Runs on a timer thread once the door-opening timeout passes. It only records that fact
        /// and detaches itself, leaving any page change to StopOpening.
        /// </summary>
        private void OpenCancellationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var methodId = $"{ClassName}.[OpenCancellationTimer_Elapsed]";

            _logger.LogDebug($"{methodId} Entered method");

            _openCancellationTimerHasElapsed = true;
            _openCancellationTimer.Stop();
            _openCancellationTimer.Elapsed -= OpenCancellationTimer_Elapsed;
        }

        /// <summary>
        /// Picks the page after a scan. The checks run in this order: cancellation, Bluetooth, scan
        /// error, any locks, connectivity, site data, then available locks. Each failing check
        /// shows its page and returns, so every later check sees only results that passed the
        /// earlier ones.
        /// </summary>
        private async Task HandleFindNearbyLocksCompleteMessage(FindNearbyLocksComplete findNearbyLocksComplete)
        {
            var methodId = ClassName + ".[HandleFindNearbyLocksCompleteMessage]";

            // Stored first, because every later check reads the result from this static field
            // rather than from the parameter.
            _findNearbyLocksComplete = findNearbyLocksComplete;

            CancellationTokenSource cancellationToken = null;

            // With no token dictionary in the cache, the null-conditional yields null rather than
            // false, so nothing is logged and the token stays null.
            if (_applicationFastCache.CancellationTokenSources?
                    .TryGetValue("CancellationTokenSourceForLockerSearchingKey", out cancellationToken) == false)
            {
                _logger.LogError($"{methodId} cannot find search cancellation token in cache");
            }

            // A cancel requested by StopSearching wins over any scan result: the main page is
            // restored and the stop is recorded.
            if (cancellationToken?.IsCancellationRequested == true)
            {
                _logger.LogDebug($"{methodId} SEARCH CANCELLED");
                _mainThreadService.RunOnMainThread(Reset);
                _analyticsAdapter.TrackReturnsStopSearchingForLocker(DynamicReturnsFlowId.Value);
                return;
            }

            // Under control toggles, a three-second delay stands in for scan time before the
            // toggle-driven checks.
            if (_msdToggles.UseControlToggles)
            {
                await Task.Delay(3000);
            }

            // Bluetooth state is read from the scan result here, unlike the live check made in
            // ValidateBeginReturn.
            if (!WasBluetoothAvailable())
            {
                _analyticsAdapter.TrackReturnsBluetoothIsNotAvailable(DynamicReturnsFlowId.Value);
                ShowBluetoothNotAvailablePage(false);
                return;
            }

            if (ErrorWhileScanning())
            {
                _analyticsAdapter.TrackReturnsError(DynamicReturnsFlowId.Value);
                ShowErrorWhileScanningPage();
                return;
            }

            if (!AnyLocksFound())
            {
                _analyticsAdapter.TrackReturnsNoLockersDetected(DynamicReturnsFlowId.Value);
                ShowNoLockersFoundPage();
                return;
            }

            // Availability is computed once and used by both the no-connectivity and the
            // no-site-data branches.
            var connected = CheckConnectivity();
            var availableLocksFound = AvailableLocksFound();

            // Without connectivity no site data is requested. Available locks fall back to
            // DropOffMyReturn, and a scan with only unavailable locks shows No Lockers Found.
            if (!connected)
            {
                if (availableLocksFound)
                {
                    HandleReturnLockersAvailableAndNoConnectivity();
                }
                else
                {
                    _logger.LogDebug($"{methodId} No Data Connectivity: Locks Found but no Return Lockers Available so showing No Lockers Found");

                    _analyticsAdapter.TrackReturnsNoAvailableLockersAndNoConnectivity(DynamicReturnsFlowId);

                    ShowNoLockersFoundPage();
                }

                return;
            }

            // Site data is needed before potential lockers can be matched to LockerInfo. On
            // failure the same fallback split as for no connectivity applies, through separate
            // analytics events.
            var siteDataRetrieved = await GetSiteData();

            if (!siteDataRetrieved)
            {
                if (availableLocksFound)
                {
                    HandleReturnLockersAvailableAndNoSiteData();
                }
                else
                {
                    HandleLockersFoundButNoReturnLockersAvailableAndNoSiteData();
                }

                return;
            }

            if (availableLocksFound)
            {
                _logger.LogDebug($"{methodId} Return Locker Available and Site Data Retrieved - can be EFFICIENT");

                _analyticsAdapter.TrackReturnsAvailableLockersWithSiteData(DynamicReturnsFlowId.Value);

                // The confirm step is skipped either by the SkipConfirmForSameSizeDoors toggle
                // (only under control toggles) or when the current field company id is listed in
                // the SkipConfirmForSameSizeDoorsFieldCompanyIds setting (only without control
                // toggles). For example, without toggles, company 42 with setting [42, 7] skips,
                // and a null field company configuration never skips.
                var testingOverrideForFieldCompany= _msdToggles.UseControlToggles && _msdToggles.SkipConfirmForSameSizeDoors; 
                var testFieldCompanyIds = _settingsService.GetIntArraySetting(Setting.SkipConfirmForSameSizeDoorsFieldCompanyIds);
                var currentFieldCompany = _applicationController.FieldCompanyConfiguration?.FieldCompanyId;
                var skipConfirmingIfSameSize = !_msdToggles.UseControlToggles && currentFieldCompany != null && testFieldCompanyIds.Contains(currentFieldCompany.Value);

                // Skipping shows LockerFoundMsd for the chosen door. Otherwise
                // ProcessPotentialReturnsLockers shows SuitableReturnDoor with the chosen door's
                // details.
                if (testingOverrideForFieldCompany || skipConfirmingIfSameSize)
                {
                    await ShowReturnLockerFound();
                }
                else
                {
                    await ProcessPotentialReturnsLockers(true);
                }
            }
            else
            {
                _analyticsAdapter.TrackReturnsNoAvailableLockersWithSiteData(DynamicReturnsFlowId);

                // With site data but no available locks, the user is offered other banks at the
                // site or told no doors are available.
                ProcessNoSuitableLockersFound();
            }
        }

        /// <summary>
        /// Cancels the token source stored in the cache under key. A missing key is logged and
        /// ignored, and a missing dictionary or a null entry does nothing.
        /// </summary>
        private void TryCancel(string key)
        {
            var methodId = ClassName + ".[TryCancel]";

            _logger.LogDebug($"{methodId} Key {key}");

            CancellationTokenSource cancellationToken = null;

            if (_applicationFastCache.CancellationTokenSources?.TryGetValue(key, out cancellationToken) == false)
            {
                _logger.LogError($"{methodId} cannot find {key} cancellation token in cache");
                return;
            }

            cancellationToken?.Cancel();
        }

        /// <summary>
        /// Called before every new search so that expired rejection activity is cleared first.
        /// </summary>
        private void FlushLockerActivity()
        {
            var methodId = ClassName + ".[FlushLockerActivity]";

            _logger.LogDebug($"{methodId} Entered method");

            _returnsLockerActivityService.ClearExpiredActivities();

            _logger.LogDebug($"{methodId} Cleared temporary rejection activities");
        }

        /// <summary>
        /// Ends the flow: it clears the flow id, pops to root and replaces the main page. Until
        /// Start assigns a new id, any member that reads DynamicReturnsFlowId.Value throws.
        /// </summary>
        private void Reset()
        {
            var methodId = ClassName + ".[Reset]";

            _logger.LogDebug($"{methodId} Entered method");

            DynamicReturnsFlowId = null;

            _navigationService.PopToRoot();

            var page = _pageBuilder.Main();
            _navigationService.MainPage = page;
        }

        /// <summary>
        /// Returns false after showing a page when the return cannot start. With enhancements off
        /// the user goes to the standard DropOffMyReturn flow, and with Bluetooth off the Bluetooth
        /// page is shown. It throws when enhancements are on but there is no flow id, and
        /// BeginReturn catches that and shows the error page.
        /// </summary>
        private async Task<bool> ValidateBeginReturn()
        {
            var methodId = ClassName + ".[ValidateBeginReturn]";

            _logger.LogDebug($"{methodId} Entered method");

            var canBeginReturn = true;

            if (!_msdToggles.MultiSizeDoorsEnhancementsOn)
            {
                _logger.LogDebug($"{methodId} Multi Size Door Enhancements OFF - using standard Drop Off My Return flow");

                _navigationService.PopToRootAndDisplay(_pageBuilder.DropOffMyReturn());

                canBeginReturn = false;
            }
            else
            {
                _logger.LogDebug(_msdToggles.UseControlToggles ?
                    $"{methodId} {_msdToggles.ToString()}" :
                    $"{methodId} Multi Size Door Enhancements ON - not using control toggles");

                if (!DynamicReturnsFlowId.HasValue)
                {
                    _logger.LogDebug($"{methodId} No Returns Flow Id - throwing exception");

                    throw new DynamicReturnsManagerException($"Cannot begin return - there is no flow id to try again with");
                }

                var bluetoothOn = await IsBluetoothAvailable();

                if (!bluetoothOn)
                {
                    _analyticsAdapter.TrackReturnsBluetoothIsNotAvailable(DynamicReturnsFlowId.Value);

                    ShowBluetoothNotAvailablePage(false);

                    canBeginReturn = false;
                }
            }

            return canBeginReturn;
        }

        /// <summary>
        /// Subscribes in HandleCompleteScan before StartScan, so the completion handler is in place
        /// before FindNearbyLocksAsync runs. Any exception from validation, subscribing or scanning
        /// ends on the error page.
        /// </summary>
        private async Task BeginReturn()
        {
            var methodId = ClassName + ".[BeginReturn]";

            _logger.LogDebug($"{methodId} Entered method");

            // Clears door-open state left from an earlier door before a new search.
            DoorOpen = false;

            try
            {
                var beginReturn = await ValidateBeginReturn();

                if (!beginReturn)
                {
                    return;
                }

                HandleCompleteScan();

                _navigationService.PopToRootAndDisplay(_pageBuilder.LockerSearchMsdPage());

                await StartScan();
            }
            catch (Exception ex)
            {
                _logger.LogError($"{methodId} Caught exception trying to scan for return lockers, showing Returns Error page: {ex}");
                _navigationService.PopToRootAndDisplay(_pageBuilder.ErrorPage());
            }
        }

        /// <summary>
        /// Unsubscribes first so that repeated BeginReturn calls leave exactly one subscription.
        /// The handler also unsubscribes on its first message, so each scan's completion is handled
        /// at most once.
        /// </summary>
        private void HandleCompleteScan()
        {
            var methodId = ClassName + ".[HandleCompleteScan]";
            _logger.LogDebug($"{methodId} Unsubscribing from FindNearbyLocksComplete message to prevent multiple subscriptions");
            _messagingCenter.Unsubscribe<LockController, FindNearbyLocksComplete>(this, nameof(FindNearbyLocksComplete));

            _logger.LogDebug($"{methodId} Subscribing to FindNearbyLocksComplete message");
            _messagingCenter.Subscribe<LockController, FindNearbyLocksComplete>(
                this,
                nameof(FindNearbyLocksComplete),
                async (sender, message) =>
            {
                _logger.LogDebug($"{methodId} Subscription for [{nameof(LockController)} - {nameof(FindNearbyLocksComplete)}] invoked for message id {message.Guid}.");
                _logger.LogDebug($"{methodId} Unsubscribing from FindNearbyLocksComplete message");
                _messagingCenter.Unsubscribe<LockController,FindNearbyLocksComplete>(this, nameof(FindNearbyLocksComplete));

                // Waits rather than skipping, so a StopSearching call already inside the semaphore
                // finishes and its flag is seen before the result is processed.
                await _searchCancellationSemaphore.WaitAsync();

                if (!_searchCancellationFlag)
                {
                    await HandleFindNearbyLocksCompleteMessage(message);
                    // The flag is set only after the handler has finished. A StopSearching call
                    // made meanwhile cannot take the semaphore and does nothing.
                    _searchCancellationFlag = true;
                }

                _searchCancellationSemaphore.Release();                
            });
        }

        /// <summary>
        /// Resets the cancellation flag and makes a new semaphore before the scan, so a stop or
        /// result from an earlier scan does not carry over. It then waits 500 ms before asking the
        /// lock controller to find nearby locks.
        /// </summary>
        private async Task StartScan()
        {
            _searchCancellationFlag = false;
            _searchCancellationSemaphore = new SemaphoreSlim(1);

            await Task.Delay(500);

            var methodId = ClassName + ".[StartScan]";

            _logger.LogDebug($"{methodId} entered method");

            await _lockController.FindNearbyLocksAsync();
        }

        /// <summary>
        /// Under control toggles the DoorStillOpen toggle decides. Otherwise DoorOpen decides; it
        /// is set on a successful open and cleared by the DoorClosed subscription.
        /// </summary>
        private bool CheckOpenedDoorStillOpen()
        {
            var methodId = ClassName + ".[CheckOpenedDoorStillOpen]";

            _logger.LogDebug($"{methodId} Checking opened locked is still open ");

            bool doorStillOpen;

            if (_msdToggles.UseControlToggles)
            {
                doorStillOpen = _msdToggles.DoorStillOpen;

                _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles - door still open [{doorStillOpen}]");
            }
            else
            {
                doorStillOpen = DoorOpen;

                _logger.LogDebug($"{methodId} Using lock status - door still open [{doorStillOpen}]");
            }

            return doorStillOpen;
        }

        /// <summary>
        /// Under control toggles the update is requested only when FirstTimeDoorOpened is set.
        /// Without toggles it is always requested for the listed codes. A failure to start the
        /// background task is logged and not rethrown.
        /// </summary>
        private void TryUpdateLockerState(ReturnsLockerActivityCode lockerActivityCode, int lockId)
        {
            var lockerStateNotYetUpdated = true;

            // Locker state is updated only for TooSmall, Leaked or Cancelled. Any other code does
            // nothing.
            if (lockerActivityCode == ReturnsLockerActivityCode.TooSmall ||
               lockerActivityCode == ReturnsLockerActivityCode.Leaked ||
               lockerActivityCode == ReturnsLockerActivityCode.Cancelled)
            {
                try
                {
                    if (_msdToggles.UseControlToggles)
                    {
                        lockerStateNotYetUpdated = _msdToggles.FirstTimeDoorOpened;
                    }
                    
                    if (lockerStateNotYetUpdated)
                    {
                        _backgroundTaskStarter.PerformUpdateLockerState(lockId);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Stops and detaches the open timer as soon as a result arrives. Success shows the
        /// open-door page. Every failure result records analytics and falls back to other banks or
        /// the no-doors page, and Cancelled queues a pop of the spinner page.
        /// </summary>
        private void HandleDoorOpening(SiteDoorLockOpenResult doorOpenResult)
        {
            var methodId = ClassName + ".[HandleDoorOpening]";

            _openCancellationTimer.Stop();
            _openCancellationTimer.Elapsed -= OpenCancellationTimer_Elapsed;

            switch (doorOpenResult.DoorOpenResult)
            {
                case DoorOpenResult.Success:
                    ProcessDoorOpenedSuccessfully(doorOpenResult);
                    break;

                case DoorOpenResult.NoMoreDoors:
                case DoorOpenResult.Error:
                case DoorOpenResult.UnableToConnect:
                case DoorOpenResult.SignInFailed:
                case DoorOpenResult.FatalError:
                case DoorOpenResult.NoLongerAvailableForOperation:
                    // Failure analytics use the cached door's details, with -1 for a null door
                    // number or size category.
                    var result = _applicationFastCache.DynamicReturnsAppLockWrapperToOpen.LockerInfo;

                    _analyticsAdapter.TrackReturnsPotentialLockerNotOpened(
                        DynamicReturnsFlowId.Value,
                        result.SiteExternalId,
                        result.DoorNumber ?? -1,
                        result.LockId,
                        result.DoorSizeCategory ?? -1,
                        doorOpenResult.DoorOpenResult);

                    // A door whose underlying result (the source result, else the result) was
                    // NoLongerAvailableForOperation is recorded as Leaked activity, so door
                    // selection does not offer it again.
                    if ((doorOpenResult.SourceDoorOpenResult ?? doorOpenResult.DoorOpenResult) == DoorOpenResult.NoLongerAvailableForOperation)
                    {
                        // Include in returns locker activity so we know not to retry from switching to different door
                        AddReturnsLockerActivity(
                            BuildSuitableLockerFoundResultForCurrentLocker(),
                            ReturnsLockerActivityCode.Leaked);
                    }

                    // Any failure ends on the other-banks or no-available-lockers page; no other
                    // door is tried from here.
                    ProcessNoSuitableLockersFound();
                    break;

                case DoorOpenResult.Cancelled:
                    _logger.LogDebug($"{methodId} OPEN CANCELLED");

                    // The pop is queued to the main thread, since this may run on the thread that
                    // finished the open.
                    _mainThreadService.RunOnMainThread(async () =>
                    {
                        await _navigationService.PopAsync(false);
                    });

                    _analyticsAdapter.TrackReturnsStopOpeningLocker(DynamicReturnsFlowId.Value);
                    break;
            }
        }

        /// <summary>
        /// Marks the door open, then shows either the verify page or the plain open page. Verify is
        /// chosen by the FieldCompanyVerifyEnabled toggle under control toggles, and otherwise by
        /// the field company's ReturnConditioning setting. A missing configuration counts as off.
        /// </summary>
        private void ProcessDoorOpenedSuccessfully(SiteDoorLockOpenResult doorOpenResult)
        {
            var methodId = ClassName + ".[ProcessDoorOpenedSuccessfully]";

            _logger.LogDebug($"{methodId} Door opened - showing RETURNSLOCKEROPEN page");

            DoorOpen = true;

            if (doorOpenResult == null)
            {
                _logger.LogError($"{methodId} Null doorOpenResult not supported");
                throw new ArgumentNullException(nameof(doorOpenResult));
            }

            // DoorNumber.Value throws InvalidOperationException if the open result carries no door
            // number.
            _analyticsAdapter.TrackReturnsPotentialLockerOpened(
                DynamicReturnsFlowId.Value,
                doorOpenResult.SiteExternalId,
                doorOpenResult.DoorNumber.Value,
                _applicationFastCache.DynamicReturnsAppLockWrapperToOpen.LockerId,
                doorOpenResult.KeyTypeUsed);

            var showVerify = (_msdToggles.UseControlToggles && _msdToggles.FieldCompanyVerifyEnabled) ||
                (!_msdToggles.UseControlToggles && (_applicationController.FieldCompanyConfiguration?.ReturnConditioning?.Enabled ?? false));

            if (showVerify)
            {
                _analyticsAdapter.TrackReturnsVerifyFlowStarted(DynamicReturnsFlowId.Value);

                _navigationService.PopToRootAndDisplay(
                    _pageBuilder.VerifyReturnsLockerOpenPage(BuildSuitableLockerFoundResultForCurrentLocker()));
            }
            else
            {
                _navigationService.PopToRootAndDisplay(
                    _pageBuilder.ReturnsLockerOpenPage(BuildSuitableLockerFoundResultForCurrentLocker()));
            }
        }

        /// <summary>
        /// Offers other banks at the site that the scan did not see, if any exist, and otherwise
        /// shows the no-available-lockers page. A null list and an empty list both count as none.
        /// </summary>
        private void ProcessNoSuitableLockersFound()
        {
            var methodId = ClassName + ".[ProcessNoSuitableLockersFound]";

            var availableLockerBanks = GetAvailableDoorsAtSitesNotFoundInScan();

            if (availableLockerBanks != null && availableLockerBanks.Any())
            {
                _logger.LogDebug($"{methodId} Other available lockers at site not found in scan - showing HELPER page");

                _analyticsAdapter.TrackReturnsOtherAvailableLockersNotInScan(DynamicReturnsFlowId);

                ShowOtherLockerBanks(availableLockerBanks);
            }
            else
            {
                _logger.LogDebug($"{methodId} No other available lockers at site - showing no other doors available");

                _analyticsAdapter.TrackReturnsNoOtherAvailableLockers(DynamicReturnsFlowId);

                ShowNoAvailableLockersFound();
            }
        }

        /// <summary>
        /// Copies the door number, site external id, lock id and size category from the LockerInfo
        /// into the result passed to pages and activity records.
        /// </summary>
        private static SuitableLockerFoundResult BuildSuitableLockerFoundResult(LockerInfo lockerInfo)
        {
            return new SuitableLockerFoundResult(
                                lockerInfo.DoorNumber,
                                lockerInfo.SiteExternalId,
                                lockerInfo.LockId,
                                lockerInfo.DoorSizeCategory);
        }

        /// <summary>
        /// Describes the door currently cached for opening, as set by GetSmallestPotentialLocker.
        /// </summary>
        private SuitableLockerFoundResult BuildSuitableLockerFoundResultForCurrentLocker()
        {
            return BuildSuitableLockerFoundResult(_applicationFastCache.DynamicReturnsAppLockWrapperToOpen.LockerInfo);
        }

        /// <summary>
        /// No site data and no available return lockers: the No Lockers Found page is pushed
        /// without clearing the stack.
        /// </summary>
        private void HandleLockersFoundButNoReturnLockersAvailableAndNoSiteData()
        {
            var methodId = ClassName + ".[HandleLockersFoundButNoReturnLockersAvailableAndNoSiteData]";

            _logger.LogDebug($"{methodId} No Site Data: Locks Found but no Return Lockers Available so showing No Lockers Found");

            _analyticsAdapter.TrackReturnsNoAvailableLockersAndNoSiteData(DynamicReturnsFlowId);

            _navigationService.Display(_pageBuilder.NoLockersFoundPage());
        }

        /// <summary>
        /// No site data but available return lockers: falls back to the DropOffMyReturn flow with
        /// availableLockersFound true.
        /// </summary>
        private void HandleReturnLockersAvailableAndNoSiteData()
        {
            var methodId = ClassName + ".[HandleReturnLockersAvailableAndNoSiteData]";

            _logger.LogDebug($"{methodId} No Site Data: Return Door Available so will BRUTE FORCE");

            _analyticsAdapter.TrackReturnsAvailableLockersAndNoSiteData(DynamicReturnsFlowId);

            StartBruteForce(true);
        }

        /// <summary>
        /// No connectivity but available return lockers: takes the same DropOffMyReturn fallback as
        /// the no-site-data case, under a separate analytics event.
        /// </summary>
        private void HandleReturnLockersAvailableAndNoConnectivity()
        {
            var methodId = ClassName + ".[HandleReturnLockersAvailableAndNoConnectivity]";

            _logger.LogDebug($"{methodId} No Data Connectivity: Return Locker Available so will BRUTE FORCE");

            _analyticsAdapter.TrackReturnsAvailableLockersAndNoConnectivity(DynamicReturnsFlowId);

            StartBruteForce(true);
        }

        /// <summary>
        /// Returns to root before showing the page, so a retry from it starts from a clean stack.
        /// </summary>
        private void ShowBluetoothNotAvailablePage(bool animated = true)
        {
            var methodId = ClassName + ".[ShowBluetoothNotAvailablePage]";

            _logger.LogInfo($"{methodId} Bluetooth is not available, showing Bluetooth Is Not Available page");

            _navigationService.PopToRootAndDisplay(_pageBuilder.BluetoothIsNotAvailablePage());
        }

        /// <summary>
        /// Pushes the error page on top of the current stack, unlike BeginReturn's catch, which
        /// returns to root first.
        /// </summary>
        private void ShowErrorWhileScanningPage()
        {
            var methodId = ClassName + ".[ShowErrorWhileScanningPage]";

            _logger.LogError($"{methodId} Error while scanning, showing Error Page");

            _navigationService.Display(_pageBuilder.ErrorPage());
        }

        /// <summary>
        /// Pushes the page on top of the current stack without returning to root.
        /// </summary>
        private void ShowNoLockersFoundPage()
        {
            var methodId = ClassName + ".[ShowNoLockersFoundPage]";

            _logger.LogInfo($"{methodId} Showing No Lockers Found Page");

            _navigationService.Display(_pageBuilder.NoLockersFoundPage());
        }

        /// <summary>
        /// Shows the helper page listing the given banks and their door numbers.
        /// </summary>
        private void ShowOtherLockerBanks(IList<LockerBank> lockerBanks)
        {
            _navigationService.Display(_pageBuilder.OtherLockerBanksMsd(lockerBanks));
        }

        /// <summary>
        /// Shown when no door can be offered at any bank known for the site.
        /// </summary>
        private void ShowNoAvailableLockersFound()
        {
            _navigationService.Display(_pageBuilder.NoAvailableLockersMsd());
        }

        /// <summary>
        /// The same-size skip path: it chooses and caches the best door, then shows LockerFoundMsd,
        /// which takes no door argument. With no door left it falls back the same way
        /// ProcessPotentialReturnsLockers does.
        /// </summary>
        private async Task ShowReturnLockerFound()
        {
            var methodId = ClassName + ".[ShowReturnLockerFound]";

            var lockerFound = await GetSmallestPotentialLocker();

            if (lockerFound != null)
            {
                _navigationService.PopToRootAndDisplay(_pageBuilder.LockerFoundMsd());
            }
            else
            {
                _logger.LogDebug($"{methodId} exhausted all locker choices");

                ProcessNoSuitableLockersFound();
            }   
        }

        /// <summary>
        /// Its callers run inside the scan-complete message handler, so the navigation is queued to
        /// the main thread.
        /// </summary>
        private void StartBruteForce(bool availableLockersFound)
        {
            var methodId = ClassName + ".[StartBruteForce]";

            _logger.LogDebug($"{methodId} kicking off DropOffMyReturn");

            _mainThreadService.RunOnMainThread(() =>
            {
                _navigationService.PopToRootAndDisplay(_pageBuilder.DropOffMyReturn(availableLockersFound));
            });
        }

        /// <summary>
        /// The live check made before a scan. Under control toggles the BluetoothAvailable toggle
        /// is read directly; otherwise the BLE service is called after a 500 ms delay.
        /// </summary>
        private async Task<bool> IsBluetoothAvailable()
        {
            var methodId = ClassName + ".[IsBluetoothAvailable]";

            bool bluetoothOn;

            if (_msdToggles.UseControlToggles)
            {
                bluetoothOn = _msdToggles.BluetoothAvailable;

                _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles - Is Bluetooth Available [{bluetoothOn}]");
            }
            else
            {
                await Task.Delay(500);
                bluetoothOn = await _bleAvailabilityService.CheckBleAvailability();

                _logger.LogDebug($"{methodId} Is Bluetooth Available Checked - Is Bluetooth Available [{bluetoothOn}]");
            }

            return bluetoothOn;
        }

        /// <summary>
        /// Reads Bluetooth state from the stored scan result rather than checking again. It returns
        /// true when a result exists and is not Unavailable. Under control toggles it returns true,
        /// and throws if the BluetoothAvailable toggle is off at this point.
        /// </summary>
        private bool WasBluetoothAvailable()
        {
            var methodId = ClassName + ".[WasBluetoothAvailable]";

            bool notAvailable;

            if (_msdToggles.UseControlToggles)
            {
                if (!_msdToggles.BluetoothAvailable)
                {
                    throw new Exception("We should not get here. If bluetooth is not available we should have already displayed Bluetooth Not Available Page");
                }

                notAvailable = true;

                _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles - Was Bluetooth Available [{notAvailable}]");
            }
            else
            {
                notAvailable = _findNearbyLocksComplete != null && _findNearbyLocksComplete.Result != FindNearbyLocksComplete.FindLocksResult.Unavailable;

                _logger.LogDebug($"{methodId} Was Bluetooth Available Checked - Was Bluetooth Available [{notAvailable}]");
            }

            return notAvailable;
        }

        /// <summary>
        /// Only a Timeout result counts as a scan error. Other results pass on to the lock checks.
        /// </summary>
        private bool ErrorWhileScanning()
        {
            var methodId = ClassName + ".[ErrorWhileScanning]";

            bool error;

            if (_msdToggles.UseControlToggles)
            {
                error = _msdToggles.ErrorWhileScanning;

                _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles - Error While Scanning [{error}]");
            }
            else
            {
                error = _findNearbyLocksComplete.Result == FindNearbyLocksComplete.FindLocksResult.Timeout;

                _logger.LogDebug($"{methodId} Error While Scanning Checked - Error While Scanning [{error}]");
            }

            return error;
        }

        /// <summary>
        /// A null Locks collection counts as no locks found.
        /// </summary>
        private bool AnyLocksFound()
        {
            var methodId = ClassName + ".[AnyLocksFound]";

            bool found;

            if (_msdToggles.UseControlToggles)
            {
                found = _msdToggles.AnyLocksFound;

                _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles - Any Locks Found [{found}]");
            }
            else
            {
                found = _findNearbyLocksComplete.Locks?.HasLocks ?? false;

                _logger.LogDebug($"{methodId} Any Locks Found Checked - Any Locks Found [{found}]");
            }

            return found;
        }

        /// <summary>
        /// Locks is read without a null check. This runs only after AnyLocksFound returned true,
        /// which needs Locks to be non-null.
        /// </summary>
        private bool AvailableLocksFound()
        {
            var methodId = ClassName + ".[AvailableLocksFound]";

            bool found;

            if (_msdToggles.UseControlToggles)
            {
                found = _msdToggles.AvailableLocksFound;

                _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles - Available Locks Found [{found}]");
            }
            else
            {
                found = _findNearbyLocksComplete.Locks.HasAvailableLocks;

                _logger.LogDebug($"{methodId} No Available Lockers Checked - Available Locks Found [{found}]");
            }

            return found;
        }

        /// <summary>
        /// Under control toggles the SiteDataRetrieved toggle decides, and LockerInfoAtCurrentSites
        /// is filled from sample data only when OneOrMorePotentialDoors is set. Otherwise the
        /// locker search service checks site data for the scanned locks, and any exception counts
        /// as no site data.
        /// </summary>
        private async Task<bool> GetSiteData()
        {
            var methodId = ClassName + ".[GetSiteData]";

            bool siteDataDownloaded;

            if (_msdToggles.UseControlToggles)
            {
                siteDataDownloaded = _msdToggles.SiteDataRetrieved;

                _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles - Site Data Retrieved [{siteDataDownloaded}]");

                if (_msdToggles.OneOrMorePotentialDoors)
                {
                    LockerInfoAtCurrentSites = GetSampleData().Select(r => r.LockerInfo).ToList();
                }
                else
                {
                    LockerInfoAtCurrentSites = null;
                }
            }
            else
            {
                try
                {
                    siteDataDownloaded = await _lockerSearchService.CheckSiteData(_findNearbyLocksComplete.Locks);

                    _logger.LogDebug($"{methodId} Download And Cache Data - Site Data Retrieved [{siteDataDownloaded}]");
                }
                catch (Exception ex)
                {
                    _logger.LogError($"{methodId} Caught exception getting site data - {ex}");
                    siteDataDownloaded = false;
                }
            }

            return siteDataDownloaded;
        }

        /// <summary>
        /// Under control toggles or demo mode, returns two fixed sample banks when enabled (site
        /// "12345" with doors 23 and 24, and site "17216" with doors 9, 23 and 28), and null
        /// otherwise. Without them, the search service is asked for available doors at the scanned
        /// sites that are not in the scan.
        /// </summary>
        private IList<LockerBank> GetAvailableDoorsAtSitesNotFoundInScan()
        {
            var methodId = ClassName + ".[GetAvailableDoorsAtSitesNotFoundInScan]";

            IList<LockerBank> lockerBanks = null;

            if (_msdToggles.UseControlToggles || DemoMode)
            {
                if (_msdToggles.AvailableDoorsAtSiteNotFoundInScan || DemoMode)
                {

                    lockerBanks = new List<LockerBank>
                    {
                        new LockerBank("12345", new List<int> { 23, 24 }),
                        new LockerBank("17216", new List<int> { 9, 23, 28 })
                    };
                }

                _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles - Available Doors At Site Not Found In Scan [{lockerBanks != null && lockerBanks.Any()}]");
            }
            else
            {
                lockerBanks = _lockerSearchService.CheckAvailableDoorsAtSiteNotFoundInScan(_findNearbyLocksComplete.Locks, DynamicReturnsFlowId.Value);

                _logger.LogDebug($"{methodId} Available Doors At Site Not Found In Scan Checked - Available Doors At Site Not Found In Scan [{lockerBanks != null && lockerBanks.Any()}]");
            }

            return lockerBanks;
        }

        /// <summary>
        /// Under control toggles the Connected toggle decides; otherwise the connectivity service's
        /// current state is used.
        /// </summary>
        private bool CheckConnectivity()
        {
            var methodId = ClassName + ".[CheckConnectivity]";

            bool connected;

            if (_msdToggles.UseControlToggles)
            {
                connected = _msdToggles.Connected;
                _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles - data connectivity [{connected}]");
            }
            else
            {
                connected = _connectivityService.IsConnected;
                _logger.LogDebug($"{methodId} Device status checked - data connectivity [{connected}]");
            }

            return connected;
        }

        /// <summary>
        /// With firstTime true the SuitableReturnDoor page is shown. With false a
        /// SuitableReturnDoorUpdateMessage carries the next door, so the page already shown can
        /// update in place after a rejection.
        /// </summary>
        private async Task ProcessPotentialReturnsLockers(bool firstTime)
        {
            var methodId = ClassName + ".[ProcessPotentialReturnsLockers]";

            var lockerFound = await GetSmallestPotentialLocker();

            if (lockerFound != null)
            {
                if (firstTime)
                {
                    _navigationService.PopToRootAndDisplay(_pageBuilder.SuitableReturnDoor(lockerFound));
                }
                else
                {                    
                    _messagingCenter.Send(new SuitableReturnDoorUpdateMessage(lockerFound), nameof(SuitableReturnDoorUpdateMessage));
                }
            }
            else
            {
                _logger.LogDebug($"{methodId} No Potential lockers or all potential lockers rejected");

                ProcessNoSuitableLockersFound();
            }
        }

        /// <summary>
        /// Asks the selector for the best lock id among the potential lockers and caches that lock
        /// with its LockerInfo as the door to open. It returns null when there are no potential
        /// lockers, the selector returns null, or the id has no match in LockerInfoAtCurrentSites.
        /// The wrapper is cached whenever the selector returns an id, even if the lookup then
        /// yields null.
        /// </summary>
        private async Task<SuitableLockerFoundResult> GetSmallestPotentialLocker()
        {
            var methodId = ClassName + ".[GetSmallestPotentialLocker]";

            LockerInfo bestLockerInfo = null;

            var potentialLockers = await GetPotentialLockers();

            if (potentialLockers != null && potentialLockers.Any())
            {
                _analyticsAdapter.TrackReturnsAvailableAndPotentialLockersFound(DynamicReturnsFlowId.Value);

                var bestLockerId = _returnsLockerSelectorService.FindBestLocker(
                    potentialLockers.Select(r => r.Id),
                    DynamicReturnsFlowId.Value);

                if (bestLockerId != null)
                {
                    // Matched on LockId, so the LockerInfo list must hold an entry whose LockId
                    // equals the selected lock's Id.
                    bestLockerInfo = LockerInfoAtCurrentSites?.FirstOrDefault(li => li.LockId == bestLockerId);

                    var bestLocker = potentialLockers.FirstOrDefault(l => l.Id == bestLockerId);

                    _applicationFastCache.DynamicReturnsAppLockWrapperToOpen = new AppLockModelWrapper(bestLocker, bestLockerInfo);
                }
            }
            else
            {
                _analyticsAdapter.TrackReturnsNoPotentialLockers(DynamicReturnsFlowId.Value);
            }

            if (bestLockerInfo == null)
            {
                return null;
            }

            _logger.LogDebug($"{methodId} Best locker found with lock id {bestLockerInfo.LockId}");

            return BuildSuitableLockerFoundResult(bestLockerInfo);
        }

        /// <summary>
        /// Under control toggles or demo mode, sample doors are used when enabled and null is
        /// returned otherwise. Without them, the scan's AvailableForDynamic locks are passed to the
        /// locker search service.
        /// </summary>
        private async Task<IList<IAppLockModel>> GetPotentialLockers()
        {
            var methodId = ClassName + ".[GetPotentialLockers]";

            IList<IAppLockModel> potentialLockers = null;

            if (_msdToggles.UseControlToggles || DemoMode)
            {
                if (_msdToggles.OneOrMorePotentialDoors || DemoMode)
                {
                    _logger.LogDebug($"{methodId} Using MultiSizeDoorsControlToggles Potential lockers found - find best locker");

                    // Only sample doors in the AvailableForDynamic state count as potential
                    // lockers. In the sample data, doors 7 and 10 are NotOperational and doors 15
                    // and 18 are ContainsReturn.
                    potentialLockers = GetSampleData()
                                        .Where(r => r.AppLockModel.DynamicState == DynamicLockerState.AvailableForDynamic)
                                        .Select(x => x.AppLockModel).ToList();
                }
            }
            else
            {
                // With no stored scan result the argument is null.
                potentialLockers = await _lockerSearchService
                    .GetPotentialLockers(_findNearbyLocksComplete?.Locks.AvailableForDynamic);

                if (potentialLockers != null && potentialLockers.Any())
                {
                    _logger.LogDebug($"{methodId} {potentialLockers.Count} potential lockers found - find best locker");
                }
            }

            return potentialLockers;
        }

        /// <summary>
        /// Records a UTC-timestamped activity tied to the current flow id, the user's field person
        /// id (null without user info) and the door's lock, site, door number and size category. It
        /// needs a flow id, since it reads DynamicReturnsFlowId.Value.
        /// </summary>
        private void AddReturnsLockerActivity(
            SuitableLockerFoundResult lockerFoundResult,
            ReturnsLockerActivityCode returnsLockerActivityCode)
        {
            _returnsLockerActivityService
                .AddActivity(new ReturnsLockerActivity(
                 DateTime.UtcNow,
                _applicationController.UserInfo?.FieldPersonId(),
                DynamicReturnsFlowId.Value,
                lockerFoundResult.LockId,
                lockerFoundResult.SiteExternalId,
                lockerFoundResult.DoorNumber,
                returnsLockerActivityCode,
                lockerFoundResult.DoorSizeCategory));
        }

        /// <summary>
        /// Twenty sample doors at site "12345", where each index is used as door configuration id,
        /// lock id and door number. Doors 1 to 4 are assigned field company 2, doors 5 to 12 the
        /// current user's field company, and doors 13 to 20 no company; size categories run over
        /// 100, 200, 300 and 400.
        /// </summary>
        private IEnumerable<AppLockModelWrapper> GetSampleData()
        {
            var fieldUserId = _applicationController.UserInfo?.FieldCompanyId();

            var data = new List<AppLockModelWrapper>()
            {
                CreateAppLockModelWrapper(2, 1,1,1, 1, "Site 1", "12345", FieldSupportDoorConfiguration.MixedLockerSizes, 2, 400),
                CreateAppLockModelWrapper(2, 1,2,2, 2, "Site 1", "12345", FieldSupportDoorConfiguration.MixedLockerSizes, 2, 200),
                CreateAppLockModelWrapper(2, 1,3,3, 3, "Site 1", "12345", FieldSupportDoorConfiguration.MixedLockerSizes, 2, 100),
                CreateAppLockModelWrapper(2, 1,4,4, 4, "Site 1", "12345", FieldSupportDoorConfiguration.MixedLockerSizes, 2, 100),

                CreateAppLockModelWrapper(1, 1,5,5, 5, "Site 1", "12345", FieldSupportDoorConfiguration.MultipleLocksPerLocker, fieldUserId, 300),
                CreateAppLockModelWrapper(1, 1,6,6, 6, "Site 1", "12345", FieldSupportDoorConfiguration.MultipleLocksPerLocker, fieldUserId, 300),
                CreateAppLockModelWrapper(1, 1,7,7, 7, "Site 1", "12345", FieldSupportDoorConfiguration.MixedLockerSizes, fieldUserId, 300, DynamicLockerState.NotOperational),
                CreateAppLockModelWrapper(1, 1,8,8, 8, "Site 1", "12345", FieldSupportDoorConfiguration.MultipleLocksPerLocker, fieldUserId, 300),
                CreateAppLockModelWrapper(1, 1,9,9, 9, "Site 1", "12345", FieldSupportDoorConfiguration.MixedLockerSizes, fieldUserId, 200),
                CreateAppLockModelWrapper(1, 1,10,10, 10, "Site 1", "12345", FieldSupportDoorConfiguration.MixedLockerSizes, fieldUserId, 200, DynamicLockerState.NotOperational),
                CreateAppLockModelWrapper(1, 1,11,11, 11, "Site 1", "12345", FieldSupportDoorConfiguration.MultipleLocksPerLocker, fieldUserId, 100),
                CreateAppLockModelWrapper(1, 1,12,12, 12, "Site 1", "12345", FieldSupportDoorConfiguration.MixedLockerSizes, fieldUserId, 100),

                //Standard
                CreateAppLockModelWrapper(1, 1,13,13, 13, "Site 1", "12345", FieldSupportDoorConfiguration.NotConfiguredForMultipleLocks, doorSizeCategory: 400),
                CreateAppLockModelWrapper(1, 1,14,14, 14, "Site 1", "12345", FieldSupportDoorConfiguration.NotConfiguredForMultipleLocks, doorSizeCategory: 400),
                CreateAppLockModelWrapper(1, 1,15,15, 15, "Site 1", "12345", FieldSupportDoorConfiguration.NotConfiguredForMultipleLocks, doorSizeCategory: 300, dynamicLockerState: DynamicLockerState.ContainsReturn),
                CreateAppLockModelWrapper(1, 1,16,16, 16, "Site 1", "12345", FieldSupportDoorConfiguration.NotConfiguredForMultipleLocks, doorSizeCategory: 300),
                CreateAppLockModelWrapper(1, 1,17,17, 17, "Site 1", "12345", FieldSupportDoorConfiguration.NotConfiguredForMultipleLocks, doorSizeCategory: 200),
                CreateAppLockModelWrapper(1, 1,18,18, 18, "Site 1", "12345", FieldSupportDoorConfiguration.NotConfiguredForMultipleLocks, doorSizeCategory: 200, dynamicLockerState: DynamicLockerState.ContainsReturn),
                CreateAppLockModelWrapper(1, 1,19,19, 19, "Site 1", "12345", FieldSupportDoorConfiguration.NotConfiguredForMultipleLocks, doorSizeCategory: 100),
                CreateAppLockModelWrapper(1, 1,20,20, 20, "Site 1", "12345", FieldSupportDoorConfiguration.NotConfiguredForMultipleLocks, doorSizeCategory: 100),
            };

            return data;
        }

        /// <summary>
        /// Builds a DummyAppLockModel with only Id and DynamicState set and pairs it with a full
        /// LockerInfo. The lockId is used as both the model Id and the LockerInfo lock id, so the
        /// selector's id lookup in GetSmallestPotentialLocker matches.
        /// </summary>
        private static AppLockModelWrapper CreateAppLockModelWrapper(
            int? fieldUserId, int siteId, int doorConfigurationId, int lockId, int? doorNumber, string siteName, string siteExternalId, FieldSupportDoorConfiguration fieldSupportDoorConfiguration = default, int? assignedFieldCompanyId = null, int? doorSizeCategory = null, DynamicLockerState dynamicLockerState = DynamicLockerState.AvailableForDynamic)
        {
            var dummyAppLockModel = new DummyAppLockModel();
            dummyAppLockModel.Id = lockId;
            dummyAppLockModel.DynamicState = dynamicLockerState;
            var lockerInfo = new LockerInfo(fieldUserId, siteId, doorConfigurationId, lockId, doorNumber, siteName, siteExternalId, fieldSupportDoorConfiguration, assignedFieldCompanyId, doorSizeCategory);
            return new AppLockModelWrapper(dummyAppLockModel, lockerInfo);
        }
    }
}
