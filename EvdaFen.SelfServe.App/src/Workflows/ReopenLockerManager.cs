/*
 * Runs the locker-reopen workflow. It checks Bluetooth, scans for nearby locks, collects the
 * lockers that may be reopened, then asks the door service for one door at a time and shows a page
 * for each result. The pages are built with this manager passed in, and they drive the flow by
 * calling its public methods. The scan result arrives as a FindNearbyLocksComplete message. A
 * one-slot semaphore and two flags decide whether a stop tap or the finishing scan or door attempt
 * gets to navigate, so only one of them acts. When UseControlToggles is on, toggle values replace
 * the Bluetooth, scan and door results, and fixed delays are added.
 */
using Autofac;
using EvdaFen.AppLockAccess;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Config.Toggles;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Services;
using System;

namespace EvdaFen.SelfServe.App.Workflows 
{
    /// <summary>
    /// The virtual members let a subclass change which locks are collected, how the door service is
    /// primed, how the scan result is handled and where the flow ends. Everything else is fixed
    /// here.
    /// </summary>
    public class ReopenLockerManager : IReopenLockerManager
    {
        /// <summary>
        /// Delay of 1000 ms (one second). It is applied only in control-toggle mode, or in BLE
        /// simulator mode for the scan handler, before acting on a stop, a scan completion or a
        /// door result.
        /// </summary>
        private const int ControlToggleSpinnerDelay = 1000;
        protected readonly ILogger Logger;
        protected readonly IReopenLockersToggles ReopenLockersToggles;
        protected readonly IMessagingCenter MessagingCenter;
        protected readonly INavigationService NavigationService;
        protected readonly ILockController LockController;
        protected readonly IApplicationFastCache ApplicationFastCache;
        protected readonly IDynamicDoorService DynamicDoorService;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IPageBuilder _pageBuilder;
        private readonly IBleAvailabilityService _bleAvailabilityService;
        private readonly IMainThreadService _mainThreadService;
        /// <summary>
        /// Last scan-complete message. BeginReopen clears it and
        /// HandleFindNearbyLocksCompleteMessage stores it. Outside toggle mode, the Bluetooth,
        /// scan-error and lock-count checks read it.
        /// </summary>
        protected FindNearbyLocksComplete FindNearbyLocksComplete;
        /// <summary>
        /// One-slot semaphore shared by both stop methods, the scan-complete handler and
        /// OpenNextLockerAsync, so each check-and-set of a cancellation flag happens whole.
        /// </summary>
        private readonly SemaphoreSlim _stopSemaphore;
        /// <summary>
        /// First-wins flag for the scan. StartScan clears it, and whichever of StopSearchingAsync
        /// or the scan-complete handler sets it first is the one that navigates.
        /// </summary>
        private bool _searchCancellationFlag;
        /// <summary>
        /// First-wins flag for door opening. AllowStopWhileOpeningAsync clears it before each
        /// attempt, and it is set by StopOpeningAsync or once OpenNextLockerAsync has a result.
        /// </summary>
        private bool _openCancellationFlag;
        /// <summary>
        /// Counts doors opened with Success in this pass. Zero separates the "no lockers opened"
        /// and "return to found page" outcomes from the complete outcomes.
        /// </summary>
        private int _doorOpenedCount;
        /// <summary>
        /// Set when a door opens with Success and cleared by the "DoorClosed" message. While it
        /// is true, finishing a locker shows the door-still-open page instead of moving on.
        /// </summary>
        private bool _doorOpen;
        /// <summary>
        /// Keeps the user's choice from ReopeningCompleteAsync, so ReopeningCompleteConfirmedAsync
        /// can follow the same branch after the door-still-open page.
        /// </summary>
        private bool _openAnotherLocker;
        /// <summary>
        /// Added to every analytics event while set. StartAsync creates it and Reset clears it.
        /// StartAgainAsync refuses to run without it.
        /// </summary>
        private Guid? _reopenFlowId;
        /// <summary>
        /// Set by any failed door attempt. At NoMoreDoors it is checked before the opened count, so
        /// one failure shows the error-opening page even if other doors opened.
        /// </summary>
        private bool _errorOpeningDoors;

        private static string ClassName => "[ReopenLockerManager]";

        public bool PublishReopenedEvent { get; internal set; }

        public ReopenLockerManager(ILogger logger,
                          IReopenLockersToggles reopenLockersToggles,
                          IAnalyticsAdapter analyticsAdapter,
                          IMessagingCenter messagingCenter,
                          INavigationService navigationService,
                          IPageBuilder pageBuilder,
                          IBleAvailabilityService bleAvailabilityService,
                          ILockController lockController,
                          IApplicationFastCache applicationFastCache,
                          IMainThreadService mainThreadService,
                          IDynamicDoorService dynamicDoorService)
        {
            var methodId = $"{ClassName}.[CTOR]";
            logger.LogDebug($"{methodId} Entered method");

            Logger = logger;
            ReopenLockersToggles = reopenLockersToggles;
            _analyticsAdapter = analyticsAdapter;
            MessagingCenter = messagingCenter;
            NavigationService = navigationService;
            _pageBuilder = pageBuilder;
            _bleAvailabilityService = bleAvailabilityService;
            LockController = lockController;
            ApplicationFastCache = applicationFastCache;
            _mainThreadService = mainThreadService;
            DynamicDoorService = dynamicDoorService;
            _stopSemaphore = new SemaphoreSlim(1);

            // Subscribed once, in the constructor. A "DoorClosed" message clears _doorOpen, which
            // lets ReopeningCompleteAsync go past the door-still-open page.
            MessagingCenter.Subscribe<DynamicDoorService>(this, "DoorClosed",
                (DynamicDoorService message) =>
                {
                    Logger.LogDebug($"{methodId} Subscription for [DynamicDoorService] invoked for message id NO GUID YET.");
                    _doorOpen = false;
                });
        }

        public async Task StartAsync()
        {
            var methodId = $"{ClassName}.[StartAsync]";
            Logger.LogDebug($"{methodId} Entered method");
            // The id is created before the first event, so "ReopenStart" and every later event
            // carry it.
            _reopenFlowId = Guid.NewGuid();
            Logger.LogDebug($"{methodId} Generated new Reopen Flow Id: [{_reopenFlowId}]");
            TrackEvent("ReopenStart");

            await BeginReopen();
        }

        /// <summary>
        /// Retries while keeping the current flow id, so the retry's events join the same flow. It
        /// throws ReopenLockerManagerException if StartAsync never ran or if Cancel or Done has
        /// already cleared the id.
        /// </summary>
        public async Task StartAgainAsync()
        {
            var methodId = $"{ClassName}.[StartAgainAsync]";
            Logger.LogDebug($"{methodId} Entered method");
            TrackEvent("ReopenStartAgain");

            if (!_reopenFlowId.HasValue)
            {
                Logger.LogDebug($"{methodId} No Reopen Flow Id - throwing exception");
                throw new ReopenLockerManagerException("Cannot begin reopen - there is no flow id to try again with");
            }

            await BeginReopen();
        }

        public void Cancel()
        {
            var methodId = $"{ClassName}.[Cancel]";
            Logger.LogDebug($"{methodId} Entered method");
            // The event is tracked before Reset, so "ReopenCancel" still carries the flow id.
            // ShowMenu then pops to the root page.
            TrackEvent("ReopenCancel");
            Reset();
            ShowMenu();
        }

        public async Task StopSearchingAsync()
        {
            var methodId = $"{ClassName}.[StopSearchingAsync]";
            Logger.LogDebug($"{methodId} Stopping locker search");
            var doNav = false;
            // This is a blocking wait. If the scan-complete handler has already set the flag, this
            // call neither cancels nor navigates, and the page the handler chose stays.
            _stopSemaphore.Wait();

            if (!_searchCancellationFlag)
            {
                doNav = true;
                // Cancels the token source cached under the searching key.
                // HandleFindNearbyLocksCompleteMessage checks the same key, so a completion
                // already under way can also end in CancelSearch.
                TryCancel("CancellationTokenSourceForLockerSearchingKey");
                _searchCancellationFlag = true;
            }

            _stopSemaphore.Release();

            // Navigation runs after the semaphore is released. CancelSearch tracks the stop,
            // clears the flow id and returns to the menu.
            if (doNav)
            {
                if (ReopenLockersToggles.UseControlToggles)
                {
                    await Task.Delay(ControlToggleSpinnerDelay);
                }
                CancelSearch();
            }
        }

        /// <summary>
        /// Starts one reopening pass. It re-enables stopping, collects the candidates, shows the
        /// reopen page, gives the list to the door service and opens the first door. Each later
        /// door follows from ShowOpenDoorResultPage or OpenAnotherLockerAsync.
        /// </summary>
        public async Task ReopenLockersAsync()
        {
            var methodId = $"{ClassName}.[ReopenLockersAsync]";
            Logger.LogDebug($"{methodId} Reopening lockers");
            await AllowStopWhileOpeningAsync();
            // Read from LockController's current lock lists after the scan. In toggle mode this
            // list is empty.
            var scannedLocks = GetPotentialLocksToReopen();
            ShowLockerReopenPage();
            TrackEvent("ReopenReopeningLockers");
            // Reset before the first door so the Cancelled and NoMoreDoors branches only count
            // doors from this pass.
            _doorOpenedCount = 0;
            SetDoorsToReopen(scannedLocks);
            await OpenNextLockerAsync();
        }

        public async Task StopOpeningAsync()
        {
            var methodId = $"{ClassName}.[StopOpeningAsync]";
            Logger.LogDebug($"{methodId} Stopping locker opening");
            var doNav = false;
            _stopSemaphore.Wait();

            // The toggle delay runs while the semaphore is held. A door result that arrives
            // meanwhile waits in OpenNextLockerAsync until this call has set or skipped the flag.
            if (ReopenLockersToggles.UseControlToggles)
            {
                await Task.Delay(ControlToggleSpinnerDelay);
            }

            // If OpenNextLockerAsync already took the semaphore and set the flag, this call does
            // nothing and the result page stays.
            if (!_openCancellationFlag)
            {
                doNav = true;
                DynamicDoorService.CancelOpening();

                _openCancellationFlag = true;
            }

            _stopSemaphore.Release();

            if (doNav)
            {
                // The default returns to the lockers-found page, so the user can start another
                // pass.
                ShowPageAfterOpeningStopped();
            }
        }

        /// <summary>
        /// Chooses what follows a handled locker. The door-still-open page wins while the door has
        /// not reported closed. Otherwise it opens the next door or ends the flow. In toggle mode,
        /// DoorStillOpen replaces _doorOpen.
        /// </summary>
        public async Task ReopeningCompleteAsync(bool openAnotherLocker)
        {
            _openAnotherLocker = openAnotherLocker;
            var doorOpen = _doorOpen;

            if (ReopenLockersToggles.UseControlToggles)
            {
                doorOpen = ReopenLockersToggles.DoorStillOpen;
            }

            // Example: a door opened with Success (so _doorOpen is true) and no "DoorClosed" has
            // arrived. The still-open page is shown, and the saved choice waits for
            // ReopeningCompleteConfirmedAsync.
            if (doorOpen)
            {
                TrackEvent("ReopenDoorStillOpen");
                ShowDoorStillOpenPage();
            }
            else if (_openAnotherLocker)
            {
                TrackEvent("ReopenOpenNextLocker");
                await OpenAnotherLockerAsync();
            }
            else
            {
                TrackEvent("ReopenComplete");
                ShowPageAfterComplete();
            }
        }

        /// <summary>
        /// Same branching as ReopeningCompleteAsync but without the door check, so it goes on even
        /// if the door is still open. The NoMoreDoors branch also calls it, with _openAnotherLocker
        /// forced to false.
        /// </summary>
        public async Task ReopeningCompleteConfirmedAsync()
        {
            if (_openAnotherLocker)
            {
                TrackEvent("ReopenOpenNextLocker");
                await OpenAnotherLockerAsync();
            }
            else
            {
                TrackEvent("ReopenComplete");
                ShowPageAfterComplete();
            }
        }

        public void Done()
        {
            string methodId = $"{ClassName}.[Done]";
            Logger.LogDebug($"{methodId} Entered method");
            // Only the flow id is cleared here. The other per-flow fields are reset by BeginReopen
            // on the next start.
            Reset();
            ShowPageAfterDone();
        }

        /// <summary>
        /// Outside toggle mode, it adds LockController's AvailableForDynamic, ContainsReturn and
        /// ContainsDelivery lists in that order. It then adds entries from OpenLockers whose
        /// DynamicState is one of those three states, grouped by state. Nothing is de-duplicated.
        /// </summary>
        protected virtual List<IAppLockModel> GetPotentialLocksToReopen()
        {
            var potentialLocksToReopen = new List<IAppLockModel>();

            if (!ReopenLockersToggles.UseControlToggles)
            {
                // These queries are deferred. They are evaluated only when AddRange enumerates
                // them below.
                var availableForDynamic = LockController?.Locks?.OpenLockers?.Where(x => x.DynamicState == DynamicLockerState.AvailableForDynamic);
                var containsReturn =
                    LockController?.Locks?.OpenLockers?.Where(x => x.DynamicState == DynamicLockerState.ContainsReturn);
                var containsDelivery =
                    LockController?.Locks?.OpenLockers?.Where(x => x.DynamicState == DynamicLockerState.ContainsDelivery);

                potentialLocksToReopen.AddRange(LockController?.Locks?.AvailableForDynamic);
                potentialLocksToReopen.AddRange(LockController?.Locks?.ContainsReturn);
                potentialLocksToReopen.AddRange(LockController?.Locks?.ContainsDelivery);

                potentialLocksToReopen.AddRange(availableForDynamic);
                potentialLocksToReopen.AddRange(containsReturn);
                potentialLocksToReopen.AddRange(containsDelivery);
            }

            return potentialLocksToReopen;
        }

        /// <summary>
        /// Hands the candidates to the door service. Each OpenNextDoorAsync call then works through
        /// that list.
        /// </summary>
        protected virtual void SetDoorsToReopen(List<IAppLockModel> scannedLocks)
        {
            DynamicDoorService.SetDoorsToReopen(scannedLocks);
        }

        protected async Task BeginReopen()
        {
            var methodId = $"{ClassName}.[BeginReopen]";
            Logger.LogDebug($"{methodId} Entered method");
            // Clears the last scan message, counts and flags, so a retry starts with nothing from
            // an earlier attempt.
            FindNearbyLocksComplete = null;
            _doorOpenedCount = 0;
            _errorOpeningDoors = false;
            _doorOpen = false;
            _openAnotherLocker = false;

            try
            {
                var message = ReopenLockersToggles.UseControlToggles ? $"{methodId} {ReopenLockersToggles}" : $"{methodId} Reopening Lockers - not using control toggles";
                Logger.LogDebug(message);

                // Bluetooth is checked before subscribing or showing the search page. If it is
                // unavailable, the not-available page is shown and no scan starts.
                if (!await IsBluetoothAvailable())
                {
                    TrackEvent("ReopenBluetoothIsNotAvailable");
                    ShowBluetoothNotAvailablePage();
                    return;
                }

                // Order matters. The subscription is made before the scan starts, so the
                // completion message is not missed. The search page appears before the await.
                HandleCompleteScan();
                ShowLockerSearchPage();
                await StartScan();
            }
            catch (Exception e)
            {
                // Any exception from the Bluetooth check, the subscription, navigation or starting
                // the scan ends on the error page.
                Logger.LogError($"{methodId} Caught exception trying to scan for lockers to reopen, showing Reopen Error page: {e}");
                ShowErrorWhileScanningPage();
            }
        }

        /// <summary>
        /// Unsubscribes and then subscribes again, so repeated BeginReopen calls leave a single
        /// handler. The handler removes itself on its first message, so only one completion per
        /// scan is handled.
        /// </summary>
        protected void HandleCompleteScan()
        {
            var methodId = $"{ClassName}.[HandleCompleteScan]";
            Logger.LogDebug($"{methodId} Unsubscribing from FindNearbyLocksComplete message to prevent multiple subscriptions");
            MessagingCenter.Unsubscribe<LockController, FindNearbyLocksComplete>(this, nameof(FindNearbyLocksComplete));
            Logger.LogDebug($"{methodId} Subscribing to FindNearbyLocksComplete message");
            MessagingCenter.Subscribe<LockController, FindNearbyLocksComplete>(this, nameof(FindNearbyLocksComplete), async (sender, message) =>
            {
                Logger.LogDebug($"{methodId} Subscription for [{nameof(LockController)} - {nameof(FindNearbyLocksComplete)}] invoked for message id {message.Guid}.");
                Logger.LogDebug($"{methodId} Unsubscribing from FindNearbyLocksComplete message");
                MessagingCenter.Unsubscribe<LockController, FindNearbyLocksComplete>(this, nameof(FindNearbyLocksComplete));
                // In toggle or BLE simulator mode, it waits before taking the semaphore.
                if (ReopenLockersToggles.UseControlToggles || App.FeatureToggles.UseBleLockSimulator)
                {
                    await Task.Delay(ControlToggleSpinnerDelay);
                }

                // If StopSearchingAsync set the flag first, the completion is dropped. Otherwise
                // it is handled and then the flag is set, so a later stop tap neither cancels nor
                // navigates. The semaphore is held while the handler runs.
                await _stopSemaphore.WaitAsync();

                if (!_searchCancellationFlag)
                {
                    await HandleFindNearbyLocksCompleteMessage(message);
                    _searchCancellationFlag = true;
                }

                _stopSemaphore.Release();
            });
        }

        /// <summary>
        /// The flag is cleared before the scan starts. The result comes through the
        /// FindNearbyLocksComplete message, not from this call's return.
        /// </summary>
        protected async Task StartScan()
        {
            var methodId = $"{ClassName}.[StartScan]";
            Logger.LogDebug($"{methodId} entered method");
            _searchCancellationFlag = false;
            await LockController.FindNearbyLocksAsync();
        }

        /// <summary>
        /// Stores the message first, because the checks below read it. Checks run in this order:
        /// cancelled goes to the menu, then no Bluetooth, then a timeout error, then no locks, then
        /// no candidates. Anything else reaches the found page. The last two checks share the
        /// no-lockers page but track different events. All work is synchronous.
        /// </summary>
        protected virtual Task HandleFindNearbyLocksCompleteMessage(FindNearbyLocksComplete findNearbyLocksComplete)
        {
            var methodId = $"{ClassName}.[HandleFindNearbyLocksCompleteMessage]";
            FindNearbyLocksComplete = findNearbyLocksComplete;

            CancellationTokenSource cancellationToken = null;
            // If the cache dictionary is null, the comparison is false, so no error is logged. The
            // token stays null and the cancel check is skipped.
            if (ApplicationFastCache.CancellationTokenSources?.TryGetValue("CancellationTokenSourceForLockerSearchingKey", out cancellationToken) == false)
            {
                Logger.LogError($"{methodId} cannot find search cancellation token in cache");
            }

            // Comparing with true treats a null token as not cancelled.
            if (cancellationToken?.IsCancellationRequested == true) 
            {
                Logger.LogDebug($"{methodId} SEARCH CANCELLED");
                CancelSearch();
                return Task.CompletedTask;
            }

            if (!WasBluetoothAvailable())
            {
                TrackEvent("ReopenBluetoothIsNotAvailable");
                ShowBluetoothNotAvailablePage();
                return Task.CompletedTask;
            }

            if (ErrorWhileScanning())
            {
                TrackEvent("ReopenError");
                ShowErrorWhileScanningPage();
                return Task.CompletedTask;
            }

            if (!AnyLocksFound())
            {
                TrackEvent("ReopenNoLockersDetected");
                ShowNoLockersFoundPage();
                return Task.CompletedTask;
            }

            if (!AnyLockersPossibleToReopenFound())
            {
                TrackEvent("ReopenNoPossibleToReopenLockersDetected");
                ShowNoLockersFoundPage();
                return Task.CompletedTask;
            }

            ShowLockersFoundPage();
            return Task.CompletedTask;
        }

        protected async Task ShowOpenDoorResultPage(SiteDoorLockOpenResult doorOpenResult)
        {
            var methodId = $"{ClassName}.[ShowOpenDoorResultPage]";
            Logger.LogDebug($"{methodId} - Entered method");

            // Toggle mode replaces the service's result with a Success. Random.Next excludes its
            // upper bound, so the door is 1–19 and the site is 1–99998, padded to five digits (for
            // example, 42 becomes "00042").
            if (ReopenLockersToggles.UseControlToggles)
            {
                var random = new Random();
                var doorNumber = random.Next(1, 20);
                var siteNumber = random.Next(1, 99999);
                doorOpenResult = new SiteDoorLockOpenResult(DoorOpenResult.Success)
                {
                    DoorNumber = doorNumber,
                    SiteExternalId = $"{siteNumber:00000}"
                };

                if (ReopenLockersToggles.ErrorOpeningLocker)
                {
                    doorOpenResult.DoorOpenResult = DoorOpenResult.Error;
                    _errorOpeningDoors = true;
                }
                else if (!ReopenLockersToggles.AnyLockersReopened)
                {
                    doorOpenResult.DoorOpenResult = DoorOpenResult.Error;
                    _errorOpeningDoors = false;
                    _doorOpenedCount = 0;
                }
                else if (_doorOpenedCount > 2)
                {
                    doorOpenResult.DoorOpenResult = DoorOpenResult.NoMoreDoors;
                }
            }

            switch (doorOpenResult.DoorOpenResult)
            {
                case DoorOpenResult.Success:
                    // The locker-open page is shown with Display. The flow then waits for the page
                    // to call ReopeningCompleteAsync.
                    _doorOpenedCount++;
                    TrackEvent("ReopenLockerOpened");
                    ShowLockerOpenPage(doorOpenResult);
                    break;

                // Cancelled after at least one opened door counts as completion. With no door opened
                // it sends the user back to the found page to try again.
                case DoorOpenResult.Cancelled:
                    if (_doorOpenedCount > 0)
                    {
                        TrackEvent("ReopenComplete");
                        ShowCompletePage();
                    }
                    else
                    {
                        ShowLockersFoundPage();
                    }

                    break;

                case DoorOpenResult.NoMoreDoors:
                    // Example: 2 doors opened with 1 failure shows the error page. 2 opened with
                    // none failed finishes as complete. 0 opened with none failed shows the
                    // no-lockers-opened page.
                    if (_errorOpeningDoors)
                    {
                        TrackEvent("ReopenErrorOpeningLockers");
                        ShowErrorOpeningLockersPage();
                    }
                    else if (_doorOpenedCount == 0)
                    {
                        TrackEvent("ReopenNoLockersOpened");
                        ShowNoLockersOpenedPage();
                    }
                    else
                    {
                        // Forced to false so ReopeningCompleteConfirmedAsync takes the completion
                        // branch, whatever the user chose earlier.
                        _openAnotherLocker = false;
                        await ReopeningCompleteConfirmedAsync();
                    }

                    break;

                // A failed door is recorded and the next door is tried at once. The loop ends only
                // when the service reports NoMoreDoors or Cancelled.
                case DoorOpenResult.Error:
                case DoorOpenResult.FatalError:
                case DoorOpenResult.NoLongerAvailableForOperation:
                case DoorOpenResult.UnableToConnect:
                    _errorOpeningDoors = true;
                    // Stopping is re-enabled before the next attempt, so a stop tap can still
                    // cancel the door service.
                    await AllowStopWhileOpeningAsync();
                    await OpenNextLockerAsync();
                    break;
            }
        }

        /// <summary>
        /// Awaits the next door from the service, with false passed as its argument. Under the
        /// semaphore, it records a Success in _doorOpen and sets the open flag, so a stop tap from
        /// here on is ignored. It then shows the page for the result.
        /// </summary>
        protected async Task OpenNextLockerAsync()
        {
            var methodId = $"{ClassName}.[OpenNextLockerAsync]";
            Logger.LogDebug($"{methodId} Opening next locker");
            Logger.LogDebug($"{methodId} - About to use door service to attempt to open a door");

            var result = await DynamicDoorService.OpenNextDoorAsync(false);
            Logger.LogDebug($"{methodId} - Door service returned [{result.DoorOpenResult}]");

            if (ReopenLockersToggles.UseControlToggles)
            {
                Logger.LogDebug($"{methodId} - Using control toggles - artifical sleep for 3 seconds");
                await Task.Delay(ControlToggleSpinnerDelay);
            }

            await _stopSemaphore.WaitAsync();

            if (result.DoorOpenResult == DoorOpenResult.Success)
            {
                _doorOpen = true;
            }

            if (!_openCancellationFlag)
            {
                _openCancellationFlag = true;
            }

            _stopSemaphore.Release();

            await ShowOpenDoorResultPage(result);
        }

        /// <summary>
        /// Looks up a token source by key. If the key is missing, it logs an error and returns. If
        /// the cache dictionary itself is null, the result is null rather than false, so it falls
        /// through with a null token and nothing is cancelled.
        /// </summary>
        protected void TryCancel(string key)
        {
            var methodId = $"{ClassName}.[TryCancel]";
            Logger.LogDebug($"{methodId} Key " + key);
            CancellationTokenSource cancellationToken = null;
            var cacheResults = ApplicationFastCache.CancellationTokenSources?.TryGetValue(key, out cancellationToken);
            if (cacheResults == false)
            {
                Logger.LogError($"{methodId} cannot find " + key + " cancellation token in cache");
                return;
            }

            cancellationToken?.Cancel();
        }

        protected void CancelSearch()
        {
            TrackEvent("StopSearchingForLocker");
            Reset();
            // This is reached both from StopSearchingAsync and from the scan-complete handler.
            // Returning to the menu goes through the main-thread service.
            _mainThreadService.RunOnMainThread(ShowMenu);
        }

        /// <summary>
        /// Clears the open-cancellation flag under the semaphore so a stop tap during the next
        /// door attempt can cancel the door service and navigate.
        /// </summary>
        private async Task AllowStopWhileOpeningAsync()
        {
            await _stopSemaphore.WaitAsync();
            _openCancellationFlag = false;
            _stopSemaphore.Release();
        }

        /// <summary>
        /// Unlike ReopenLockersAsync, this neither re-collects locks nor zeroes the count. The door
        /// service continues its current list, and counts build up across the pass.
        /// </summary>
        private async Task OpenAnotherLockerAsync()
        {
            await AllowStopWhileOpeningAsync();
            ShowLockerReopenPage();
            await OpenNextLockerAsync();
        }

        /// <summary>
        /// After this, StartAgainAsync throws and events carry no flow id.
        /// </summary>
        private void Reset()
        {
            _reopenFlowId = null;
        }

        protected async Task<bool> IsBluetoothAvailable()
        {
            var methodId = $"{ClassName}.[IsBluetoothAvailable]";
            if (ReopenLockersToggles.UseControlToggles)
            {
                var isBluetoothAvailable = ReopenLockersToggles.BluetoothAvailable;
                Logger.LogDebug($"{methodId} Using ReopenLockersControlToggles - Is Bluetooth Available [{isBluetoothAvailable}]");
                return isBluetoothAvailable;
            }
            else
            {
                // ConfigureAwait(true) resumes on the captured context, so BeginReopen's
                // navigation after this check stays there.
                var isBluetoothAvailable = await _bleAvailabilityService.CheckBleAvailability().ConfigureAwait(true);
                Logger.LogDebug($"{methodId} Is Bluetooth Available Checked - Is Bluetooth Available [{isBluetoothAvailable}]");
                return isBluetoothAvailable;
            }
        }

        /// <summary>
        /// Outside toggle mode, a missing message or an Unavailable result counts as no Bluetooth.
        /// In toggle mode, a false BluetoothAvailable throws, because with that toggle false
        /// BeginReopen returns before scanning.
        /// </summary>
        protected bool WasBluetoothAvailable()
        {
            var methodId = $"{ClassName}.[WasBluetoothAvailable]";
            if (ReopenLockersToggles.UseControlToggles)
            {
                if (!ReopenLockersToggles.BluetoothAvailable)
                {
                    throw new Exception("We should not get here. If bluetooth is not available we should have already displayed Bluetooth Not Available Page");
                }
                var wasBluetoothAvailable = true;
                Logger.LogDebug($"{methodId} Using ReopenLockersControlToggles - Was Bluetooth Available [{wasBluetoothAvailable}]");
                return wasBluetoothAvailable;
            }
            else
            {
                var wasBluetoothAvailable = FindNearbyLocksComplete != null && FindNearbyLocksComplete.Result != FindNearbyLocksComplete.FindLocksResult.Unavailable;
                Logger.LogDebug($"{methodId} Was Bluetooth Available Checked - Was Bluetooth Available [{wasBluetoothAvailable}]");
                return wasBluetoothAvailable;
            }
        }

        protected bool ErrorWhileScanning()
        {
            var methodId = $"{ClassName}.[ErrorWhileScanning]";
            if (ReopenLockersToggles.UseControlToggles)
            {
                var errorWhileScanning = ReopenLockersToggles.ErrorWhileScanning;
                Logger.LogDebug($"{methodId} Using ReopenLockersControlToggles - Error While Scanning [{errorWhileScanning}]");
                return errorWhileScanning;
            }
            else
            {
                // Only Timeout (the scan failed and delivered no locks) counts as a scan error.
                // Other non-success results go on to the lock-count checks.
                var errorWhileScanning = FindNearbyLocksComplete.Result == FindNearbyLocksComplete.FindLocksResult.Timeout;
                Logger.LogDebug($"{methodId} Error While Scanning Checked - Error While Scanning [{errorWhileScanning}]");
                return errorWhileScanning;
            }
        }

        protected bool AnyLocksFound()
        {
            var methodId = $"{ClassName}.[AnyLocksFound]";
            if (ReopenLockersToggles.UseControlToggles)
            {
                var anyLocksFound = ReopenLockersToggles.AnyLocksFound;
                Logger.LogDebug($"{methodId} Using ReopenDoorsControlToggles - Any Locks Found [{anyLocksFound}]");
                return anyLocksFound;
            }
            else
            {
                // Null Locks counts as no locks found.
                var anyLocksFound = FindNearbyLocksComplete.Locks != null ? FindNearbyLocksComplete.Locks.HasLocks : false;
                Logger.LogDebug($"{methodId} Any Locks Found Checked - Any Locks Found [{anyLocksFound}]");
                return anyLocksFound;
            }
        }

        /// <summary>
        /// Outside toggle mode, it re-runs GetPotentialLocksToReopen, so an override of that method
        /// also changes this check.
        /// </summary>
        protected bool AnyLockersPossibleToReopenFound()
        {
            bool anyLocksPossibleToReopen;

            if (ReopenLockersToggles.UseControlToggles)
            {
                anyLocksPossibleToReopen = ReopenLockersToggles.DynamicLocksFound;
            }
            else
            {
                anyLocksPossibleToReopen = GetPotentialLocksToReopen().Any();
            }

            return anyLocksPossibleToReopen;
        }

        protected void ShowBluetoothNotAvailablePage()
        {
            var methodId = $"{ClassName}.[ShowBluetoothNotAvailablePage]";
            Logger.LogInfo($"{methodId} Bluetooth is not available, showing Reopen Bluetooth Is Not Available page");
            // The search, found, error, reopen, complete and still-open pages use
            // DisplayAndRemovePrevious.
            NavigationService.DisplayAndRemovePrevious(_pageBuilder.ReopenBluetoothIsNotAvailablePage(this));
        }

        protected void ShowLockerSearchPage()
        {
            var methodId = $"{ClassName}.[ShowLockerSearchPage]";
            Logger.LogInfo($"{methodId} Starting a bluetooth scan, showing Reopen Locker Search page");
            NavigationService.DisplayAndRemovePrevious(_pageBuilder.ReopenLockerSearchPage(this));
        }

        protected void ShowErrorWhileScanningPage()
        {
            var methodId = $"{ClassName}.[ShowErrorWhileScanningPage]";
            Logger.LogError($"{methodId} Error while scanning, showing Reopen Error Page");
            NavigationService.DisplayAndRemovePrevious(_pageBuilder.ReopenErrorPage(this));
        }

        protected void ShowNoLockersFoundPage()
        {
            var methodId = $"{ClassName}.[ShowNoLockersFoundPage]";
            Logger.LogInfo($"{methodId} Showing Reopen No Lockers Found Page");
            NavigationService.DisplayAndRemovePrevious(_pageBuilder.ReopenNoLockersFoundPage(this));
        }

        protected void ShowLockersFoundPage()
        {
            var methodId = $"{ClassName}.[ShowLockersFoundPage]";
            Logger.LogInfo($"{methodId} Showing Reopen Lockers Found Page");
            NavigationService.DisplayAndRemovePrevious(_pageBuilder.ReopenLockersFoundPage(this));
        }

        protected void ShowLockerReopenPage()
        {
            var methodId = $"{ClassName}.[ShowLockerReopenPage]";
            Logger.LogInfo($"{methodId} Showing Reopen Locker Reopen Page");
            var page = _pageBuilder.ReopenLockerReopenPage(this);
            NavigationService.DisplayAndRemovePrevious(page);
        }

        protected void ShowCompletePage()
        {
            var methodId = $"{ClassName}.[ShowCompletePage]";
            Logger.LogInfo($"{methodId} Showing Reopen Complete Page");
            var page = _pageBuilder.ReopenCompletePage(this);
            NavigationService.DisplayAndRemovePrevious(page);
        }

        protected void ShowDoorStillOpenPage()
        {
            var methodId = $"{ClassName}.[ShowDoorStillOpenPage]";
            Logger.LogInfo($"{methodId} Showing Door Still Open Page");
            var page = _pageBuilder.ReopenDoorStillOpenPage(this);
            NavigationService.DisplayAndRemovePrevious(page);
        }

        private void ShowErrorOpeningLockersPage()
        {
            var methodId = $"{ClassName}.[ShowErrorOpeningLockersPage]";
            Logger.LogInfo($"{methodId} Showing Error Opening Lockers Page");
            var page = _pageBuilder.ReopenErrorOpeningLockersPage(this);
            // This page and the locker-open and no-lockers-opened pages use Display instead of
            // DisplayAndRemovePrevious.
            NavigationService.Display(page);
        }

        private void ShowLockerOpenPage(SiteDoorLockOpenResult doorOpenResult)
        {
            var methodId = $"{ClassName}.[ShowLockerOpenPage]";
            Logger.LogInfo($"{methodId} Showing Locker Open Page");
            var page = _pageBuilder.ReopenLockerOpenPage(this, doorOpenResult);
            NavigationService.Display(page);
        }

        protected void ShowNoLockersOpenedPage()
        {
            var methodId = $"{ClassName}.[ShowNoLockersOpenedPage]";
            Logger.LogInfo($"{methodId} Showing No Lockers Opened Page");
            var page = _pageBuilder.ReopenNoLockersOpenedPage(this);
            NavigationService.Display(page);
        }

        /// <summary>
        /// An explicit flow id is used before the field. With neither, no ReopenFlowId key is sent.
        /// Entries in additionalPayload are copied last, so they overwrite any key, including
        /// ReopenFlowId.
        /// </summary>
        protected void TrackEvent(string callingMethodName, Guid? reopenFlowId = null, Dictionary<string, string> additionalPayload = null)
        {
            var payload = new Dictionary<string, string>();

            if (reopenFlowId != null)
            {
                payload["ReopenFlowId"] = reopenFlowId.ToString();
            }
            else if (_reopenFlowId != null)
            {
                payload["ReopenFlowId"] = _reopenFlowId.ToString();
            }

            additionalPayload?.ToList().ForEach(x => payload[x.Key] = x.Value);
            _analyticsAdapter.TrackEvent(callingMethodName, payload, true);
        }

        protected void ShowMenu()
        {
            var methodId = $"{ClassName}.[ShowMenu]";
            Logger.LogInfo($"{methodId} Showing Main Menu");
            NavigationService.PopToRoot();
        }

        /// <summary>
        /// These three virtual hooks set where stopping, completing and Done lead. By default they
        /// lead to the found page, the complete page and the menu.
        /// </summary>
        protected virtual void ShowPageAfterOpeningStopped()
        {
            ShowLockersFoundPage();
        }

        protected virtual void ShowPageAfterComplete()
        {
            ShowCompletePage();
        }

        protected virtual void ShowPageAfterDone()
        {
            ShowMenu();
        }
    }
}
