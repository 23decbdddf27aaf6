/*
 * Runs the pick-up-my-delivery flow: a Bluetooth check, a locker scan, opening each locker that
 * holds a delivery one door at a time, and choosing the page shown after each step. StartAsync
 * makes a new flow id that tags every analytics event, then, like StartAgainAsync, calls
 * BeginPickUpMyDelivery, which resets per-flow state, subscribes for the scan's
 * FindNearbyLocksComplete message and starts scanning. The message handler checks the scan outcome
 * in a fixed order and fills DoorOptions for the lockers-found page. OpenLockersAsync then loops
 * through OpenNextLockerAsync and ShowOpenDoorResultPage until the door service reports no more
 * doors or a stop. One semaphore guards the search and open cancellation flags, so a user stop and
 * a finishing scan or door attempt do not both act. When UseControlToggles is on, toggle values
 * stand in for Bluetooth, scan and door results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Services;
using Microsoft.AppCenter;
using Xamarin.Forms;
using ResourceStrings = EvdaFen.SelfServe.App.Resources;

namespace EvdaFen.SelfServe.App.Workflows
{
    /// <summary>
    /// Every page built here is given this instance as an argument.
    /// </summary>
    public class PickUpMyDeliveryManager : IPickUpMyDeliveryManager
    {
        /// <summary>
        /// Delay in milliseconds (one second) added in toggle or simulator runs before acting on a
        /// stop, a scan result or a door result.
        /// </summary>
        private const int ControlToggleSpinnerDelay = 1000;
        private readonly ILogger _logger;
        private readonly IPickUpMyDeliveryToggles _pickUpMyDeliveryToggles;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IMessagingCenter _messagingCenter;
        private readonly INavigationService _navigationService;
        private readonly IPageBuilder _pageBuilder;
        private readonly IBleAvailabilityService _bleAvailabilityService;
        private readonly ILockController _lockController;
        private readonly IApplicationFastCache _applicationFastCache;
        private readonly IDynamicDoorService _dynamicDoorService;
        private readonly IDeliveryInfoService _deliveryInfoService;
        private readonly ILockerSearchManager _lockerSearchManager;

        /// <summary>
        /// Has a count of one, so it acts as a lock around reading and setting the two cancellation
        /// flags below.
        /// </summary>
        private SemaphoreSlim _stopSemaphore;
        /// <summary>
        /// Set by whichever of StopSearchingAsync and the scan-complete handler gets the semaphore
        /// first, so only that one acts on the search; StartScan clears it.
        /// </summary>
        private bool _searchCancellationFlag;
        /// <summary>
        /// Set by StopOpeningAsync or by any finished door attempt; only OpenLockersAsync clears
        /// it.
        /// </summary>
        private bool _openCancellationFlag;
        /// <summary>
        /// Null between flows: Reset clears it, and StartAgainAsync refuses to run without it.
        /// </summary>
        private Guid? _pickUpMyDeliveryFlowId;
        /// <summary>
        /// Last scan result, read by the Bluetooth, error and locks-found checks; cleared at each
        /// flow start.
        /// </summary>
        private FindNearbyLocksComplete _findNearbyLocksComplete;
        /// <summary>
        /// Counts successful opens; the cancelled and no-more-doors branches use it to choose
        /// between the complete page and the no-lockers-opened page.
        /// </summary>
        private int _doorOpenedCount;
        /// <summary>
        /// Becomes true after any error result and stays true for the rest of the flow, so a later
        /// no-more-doors or fatal result shows the error page.
        /// </summary>
        private bool _errorOpeningDoors;
        /// <summary>
        /// Set when a door opens and cleared by the DoorClosed message from DynamicDoorService.
        /// </summary>
        private bool _doorOpen;
        /// <summary>
        /// The user's choice from OpeningCompleteAsync, kept until ReopeningCompleteConfirmedAsync
        /// reads it.
        /// </summary>
        private bool _openAnotherLocker;
        /// <summary>
        /// Only ever set to true here, so default-door labels always apply when a default door is
        /// found.
        /// </summary>
        private bool _showDefaultDoor;

        /// <summary>
        /// Door choices for the lockers-found page; replaced with a new empty list at each flow
        /// start and filled from the scan.
        /// </summary>
        public IList<DoorMultiStageSelectLabelOption> DoorOptions { get; set; }

        public AppLocks Locks => _lockController.Locks;

        private static string ClassName => "[PickUpMyDeliveryManager]";

        public PickUpMyDeliveryManager(
            ILogger logger,
            IPickUpMyDeliveryToggles pickUpMyDeliveryToggles,
            IAnalyticsAdapter analyticsAdapter,
            IMessagingCenter messagingCenter,
            INavigationService navigationService,
            IPageBuilder pageBuilder,
            IBleAvailabilityService bleAvailabilityService,
            ILockController lockController,
            IApplicationFastCache applicationFastCache,
            IDynamicDoorService dynamicDoorService,
            IDeliveryInfoService deliveryInfoService,
            ILockerSearchManager lockerSearchManager)
        {
            var methodId = ClassName + ".[CTOR]";
            logger.LogDebug(methodId + " Entered method");
            _logger = logger;
            _pickUpMyDeliveryToggles = pickUpMyDeliveryToggles;
            _analyticsAdapter = analyticsAdapter;
            _messagingCenter = messagingCenter;
            _navigationService = navigationService;
            _pageBuilder = pageBuilder;
            _bleAvailabilityService = bleAvailabilityService;
            _lockController = lockController;
            _applicationFastCache = applicationFastCache;
            _dynamicDoorService = dynamicDoorService;
            _deliveryInfoService = deliveryInfoService;
            _lockerSearchManager = lockerSearchManager;
            // Created once per manager and shared by every flow run through it.
            _stopSemaphore = new SemaphoreSlim(1);

            // This subscription stays for the life of the manager. It only clears the door-open
            // state that OpeningCompleteAsync reads.
            _messagingCenter.Subscribe<DynamicDoorService>(this, "DoorClosed", (message) => {
                _logger.LogDebug(methodId + " Subscription for [DynamicDoorService] invoked for message id NO GUID YET.");
                _doorOpen = false;
            });
        }

        public async Task StartAsync()
        {
            string log = ClassName + ".[StartAsync]";
            _logger.LogDebug(log + " Entered method");
            // A new id for each start. Every TrackEvent call from here on, including the Start
            // event below, sends it as PickUpMyDeliveryFlowId.
            _pickUpMyDeliveryFlowId = Guid.NewGuid();
            _logger.LogDebug($"{log} Generated new PickUpMyDelivery Flow Id: [{_pickUpMyDeliveryFlowId}]");
            TrackEvent("Start");
            await BeginPickUpMyDelivery();
        }

        public async Task StartAgainAsync()
        {
            string methodId = ClassName + ".[StartAgainAsync]";
            _logger.LogDebug(methodId + " Entered method");

            // Cancel, VerifyAsync and a stopped search all clear the id, so searching again is
            // only allowed while the flow from StartAsync is still live, and it keeps that id.
            if (!_pickUpMyDeliveryFlowId.HasValue)
            {
                _logger.LogDebug(methodId + " No PickUpMyDelivery Flow Id - throwing exception");
                throw new PickUpMyDeliveryManagerException("Cannot begin Pick Up My Delivery - there is no flow id to try again with");
            }

            TrackEvent("SearchAgain");
            await BeginPickUpMyDelivery();
        }

        public void Cancel()
        {
            string methodId = ClassName + ".[Cancel]";
            _logger.LogDebug(methodId + " Entered method");
            // Tracked before Reset so the event still carries the flow id.
            TrackEvent("Cancel");
            Reset();
            ShowMenu();
        }

        public async Task StopSearchingAsync()
        {
            string methodId = ClassName + ".[StopSearchingAsync]";
            _logger.LogDebug($"{methodId} Stopping locker search");
            bool cancelSearch = false;
            // Only the flag check and the token cancel happen while the semaphore is held.
            _stopSemaphore.Wait();

            // If the scan-complete handler got here first, it has already set the flag and shown
            // its page, so this stop does nothing.
            if (!_searchCancellationFlag)
            {
                cancelSearch = true;
                // Cancels the token source kept in the application cache under this key; a missing
                // key is only logged.
                TryCancel("CancellationTokenSourceForLockerSearchingKey");
                _searchCancellationFlag = true;
            }

            _stopSemaphore.Release();

            if (cancelSearch)
            {
                if (_pickUpMyDeliveryToggles.UseControlToggles)
                {
                    await Task.Delay(ControlToggleSpinnerDelay);
                }
                // Tracks the stop and clears the flow id before returning to the main menu.
                CancelSearch();
                ShowMenu();
            }
        }
        public async Task OpenLockersAsync()
        {
            string methodId = ClassName + ".[OpenLockersAsync]";
            _logger.LogDebug(methodId + " Opening lockers");
            // The opening page is shown before any door call, so it is up during the first
            // attempt.
            ShowLockerOpeningPage();
            TrackEvent("OpeningLockers");
            // Counted per pass, so the no-lockers-opened and complete outcomes only count doors
            // opened since the user chose to open lockers; a stop is accepted again in each pass.
            _doorOpenedCount = 0;
            _openCancellationFlag = false;
            // The door service that opens the doors below is the one given the found lockers that
            // hold deliveries, since each door service keeps its own list of doors to open.
            await _dynamicDoorService.SetEngineerCollectionDoorsToOpenAsync(_lockController.Locks.ContainsDelivery);
            // Starts the chain. Each door result either shows a page and waits for the user or, on
            // an error result, tries the next door at once.
            await OpenNextLockerAsync();
        }
        public async Task StopOpeningAsync()
        {
            string methodId = ClassName + ".[StopOpeningAsync]";
            _logger.LogDebug(methodId + " Stopping opening lockers");
            TrackEvent("StopOpeningLockers");
            var doNav = false;
            // Held while the flag is tested and set, so only one of this method and a finishing
            // door attempt navigates.
            await _stopSemaphore.WaitAsync();

            // A finished door attempt also sets this flag, so a stop that comes after the first
            // result in this pass neither cancels the door service nor navigates.
            if (!_openCancellationFlag)
            {
                doNav = true;
                _dynamicDoorService.CancelOpening();
                _openCancellationFlag = true;
            }

            _stopSemaphore.Release();

            if (doNav)
            {
                // OpenNextLockerAsync still shows the page for whatever result the running attempt
                // returns.
                ShowLockersFoundPage();
            }
        }

        /// <summary>
        /// Called when the user is done with an opened locker. A door that is still open takes
        /// priority over both opening another locker and finishing.
        /// </summary>
        public async Task OpeningCompleteAsync(bool openAnotherLocker)
        {
            // Saved for ReopeningCompleteConfirmedAsync, which runs either now or later from the
            // door-still-open page.
            _openAnotherLocker = openAnotherLocker;
            // Under control toggles the real door-closed message never arrives, so the toggle
            // stands in for the door state.
            var doorOpen = _pickUpMyDeliveryToggles.UseControlToggles ? _pickUpMyDeliveryToggles.DoorStillOpen : _doorOpen;

            if (doorOpen)
            {
                TrackEvent("DoorStillOpen");
                ShowDoorStillOpenPage();
            }
            else
            {
                await ReopeningCompleteConfirmedAsync();
            }
        }

        /// <summary>
        /// Ends the flow and shows the check of the collected items on top of the main menu.
        /// </summary>
        public Task VerifyAsync()
        {
            string methodId = ClassName + ".[VerifyAsync]";
            _logger.LogInfo(methodId + " Showing Verify Collections page");
            // Tracked before Reset so the event keeps the flow id.
            TrackEvent("Verify");
            Reset();
            // Pops to the root page and shows the verify page over it.
            _navigationService.PopToRootAndDisplay(_pageBuilder.VerifyCollections());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Continues from the door-still-open page with the choice OpeningCompleteAsync saved.
        /// </summary>
        public async Task OpeningCompleteConfirmedAsync()
        {
            await ReopeningCompleteConfirmedAsync();
        }

        /// <summary>
        /// Returns to the menu without tracking an event or clearing the flow id, so
        /// StartAgainAsync can still run afterwards.
        /// </summary>
        public void Done()
        {
            ShowMenu();
        }

        private void TrackEvent(string eventName)
        {
            // Every event name gets the PickUpMyDelivery prefix, so "Cancel" is sent as
            // PickUpMyDeliveryCancel, with the current flow id attached.
            var customProps = new Dictionary<string, string>
            {
                ["PickUpMyDeliveryFlowId"] = _pickUpMyDeliveryFlowId.ToString()
            };
            _analyticsAdapter.TrackEvent($"PickUpMyDelivery{eventName}", customProps, true);
        }

        private async Task BeginPickUpMyDelivery()
        {
            string methodId = ClassName + ".[BeginPickUpMyDelivery]";
            _logger.LogDebug(methodId + " Entered method");
            // Clears everything from a previous pass, so StartAgainAsync begins like a fresh start
            // apart from the flow id, which is kept.
            DoorOptions = new List<DoorMultiStageSelectLabelOption>();
            _findNearbyLocksComplete = null;
            _doorOpenedCount = 0;
            _errorOpeningDoors = false;
            _doorOpen = false;
            _openAnotherLocker = false;
            _showDefaultDoor = true;

            try
            {
                _logger.LogDebug(_pickUpMyDeliveryToggles.UseControlToggles ?
                    $"{methodId} {_pickUpMyDeliveryToggles}" : $"{methodId} Pick Up My Delivery - not using control toggles");

                // Checked before the search page is shown; without Bluetooth the flow ends on the
                // not-available page and no scan starts.
                if (!await IsBluetoothAvailable())
                {
                    TrackEvent("BluetoothIsNotAvailable");
                    ShowBluetoothNotAvailablePage();
                    return;
                }

                ShowLockerSearchPage();

                // Subscribes before the scan starts, so a completion message raised during
                // StartScan is not missed.
                HandleCompleteScan();
                await StartScan();
            }
            catch (Exception e)
            {
                _logger.LogError($"{methodId} Caught exception trying to Pick Up My Delivery, showing Pick Up My Delivery Error page: {e}");
                ShowErrorWhileScanningPage();
            }
        }

        private void HandleCompleteScan()
        {
            string methodId = ClassName + ".[HandleCompleteScan]";
            _logger.LogDebug(methodId + " Unsubscribing from FindNearbyLocksComplete message to prevent multiple subscriptions");
            // Removing any earlier subscription first leaves exactly one when the flow is started
            // again.
            _messagingCenter.Unsubscribe<LockController, FindNearbyLocksComplete>
                        (this, "FindNearbyLocksComplete");

            _logger.LogDebug(methodId + " Subscribing to FindNearbyLocksComplete message");
            _messagingCenter.Subscribe<LockController, FindNearbyLocksComplete>
                (this, "FindNearbyLocksComplete", async (sender, message) =>
                {
                    _logger.LogDebug($"{methodId} Subscription for [" +
                        $"{nameof(LockController)} - FindNearbyLocksComplete] invoked for message id {message.Guid}.");
                    _logger.LogDebug(methodId + " Unsubscribing from FindNearbyLocksComplete message");
                    // Unsubscribes on the first message, so each scan's result is handled once.
                    _messagingCenter.Unsubscribe<LockController, FindNearbyLocksComplete>
                        (this, "FindNearbyLocksComplete");

                    if (_pickUpMyDeliveryToggles.UseControlToggles || App.FeatureToggles.UseBleLockSimulator)
                    {
                        await Task.Delay(ControlToggleSpinnerDelay);
                    }

                    // The flag check shares the semaphore with StopSearchingAsync, so whichever
                    // sets _searchCancellationFlag first decides the page.
                    await _stopSemaphore.WaitAsync();

                    if (!_searchCancellationFlag)
                    {
                        // Handling, including its navigation, runs while the semaphore is held, so
                        // a concurrent stop waits and then finds the flag already set.
                        HandleFindNearbyLocksCompleteMessage(message);
                        _searchCancellationFlag = true;
                    }

                    _stopSemaphore.Release();
                });
        }

        private async Task StartScan()
        {
            string methodId = ClassName + ".[StartScan]";
            _logger.LogDebug(methodId + " entered method");
            // Cleared just before scanning, so a stop from an earlier pass does not block this
            // scan's result.
            _searchCancellationFlag = false;
            await _lockerSearchManager.StartScanningAsync();
        }

        private void HandleFindNearbyLocksCompleteMessage(FindNearbyLocksComplete findNearbyLocksComplete)
        {
            string methodId = ClassName + ".[HandleFindNearbyLocksCompleteMessage]";
            // Stored for the Bluetooth, error and locks-found checks below.
            _findNearbyLocksComplete = findNearbyLocksComplete;
            CancellationTokenSource cancellationTokenSource = null;
            // A cache without this key logs an error and the cancelled check below is skipped. A
            // null cache logs nothing, since the null-conditional result is not equal to false.
            if (_applicationFastCache.CancellationTokenSources?.TryGetValue("CancellationTokenSourceForLockerSearchingKey", out cancellationTokenSource) == false)
            {
                _logger.LogError($"{methodId} cannot find search cancellation token in cache");
            }

            // A search cancelled through the cached token ends like a user stop: the stop is
            // tracked, the flow id is cleared and the menu is shown.
            if (cancellationTokenSource?.IsCancellationRequested == true)
            {
                _logger.LogDebug($"{methodId} SEARCH CANCELLED");
                CancelSearch();
                ShowMenu();
                return;
            }

            // Checks run in order: Bluetooth lost, scan timed out, nothing found. The first match
            // picks the page, so an Unavailable result never reaches the timeout check.
            if (!WasBluetoothAvailable())
            {
                TrackEvent("BluetoothIsNotAvailable");
                ShowBluetoothNotAvailablePage();
                return;
            }

            if (ErrorWhileScanning())
            {
                TrackEvent("Error");
                ShowErrorWhileScanningPage();
                return;
            }

            if (!AnyLocksFound())
            {
                TrackEvent("NoLockersDetected");
                ShowNoLockersFoundPage();
                return;
            }

            // Worked out once before the loop so every door label knows whether a default door
            // exists. The listed doors come from the lock controller, not from the message.
            bool foundDefaultDoor = _lockController.Locks.RentedAccessible.Any(x => x.IsDefaultDoor);

            // With doors A (default) and B, A is grouped under my default door and B under other
            // available doors. With no default door, both go under available doors.
            foreach (var rentedLock in _lockController.Locks.RentedAccessible)
            {
                FoundRentedLock(rentedLock, foundDefaultDoor);
            }
            
            _logger.LogDebug($"{methodId} - Locks Found: {_lockController.Locks.Summary()}");
            ShowLockersFoundPage();
        }

        private void Reset()
        {
            // Only the flow id is cleared; the other per-flow fields are reset at the next
            // BeginPickUpMyDelivery.
            _pickUpMyDeliveryFlowId = null;
        }

        private void CancelSearch()
        {
            TrackEvent("StopSearchingForLocker");
            Reset();
        }

        private async Task OpenNextLockerAsync()
        {
            string methodId = ClassName + ".[OpenNextLockerAsync]";
            _logger.LogDebug(methodId + " Opening next locker");
            _logger.LogDebug(methodId + " - About to use door service to attempt to open a door");
            var result = await _dynamicDoorService.OpenNextDoorAsync(false);
            _logger.LogDebug($"{methodId} - Door service returned [{result.DoorOpenResult}]");

            if (_pickUpMyDeliveryToggles.UseControlToggles)
            {
                _logger.LogDebug(methodId + " - Using control toggles - artifical sleep for 3 seconds");
                await Task.Delay(ControlToggleSpinnerDelay);
            }

            // Door state and the open flag are set under the semaphore shared with
            // StopOpeningAsync.
            await _stopSemaphore.WaitAsync();

            if (result.DoorOpenResult == DoorOpenResult.Success)
            {
                // Recorded from the service result even under control toggles; in that case
                // OpeningCompleteAsync reads the toggle instead.
                _doorOpen = true;
            }

            // Once any attempt finishes, the flag stays set, so a later StopOpeningAsync in this
            // pass does nothing.
            if (!_openCancellationFlag)
            {
                _openCancellationFlag = true;
            }

            _stopSemaphore.Release();
            // Called after Release because the result page can recurse into another door attempt
            // that takes the non-reentrant semaphore again.
            await ShowOpenDoorResultPage(result);
        }

        private async Task ShowOpenDoorResultPage(SiteDoorLockOpenResult doorOpenResult)
        {
            string methodId = ClassName + ".[ShowOpenDoorResultPage]";
            _logger.LogDebug(methodId + " - Entered method");

            // Under control toggles, the service result is replaced by a made-up success with a
            // random door from 1 to 19 and a zero-padded site id, such as 42 becoming "00042", and
            // the toggles below may then change it.
            if (_pickUpMyDeliveryToggles.UseControlToggles)
            {
                var r = new Random();
                var doorNumber = r.Next(1, 20);
                var siteExternalId = r.Next(1, 99999);

                doorOpenResult = new SiteDoorLockOpenResult(DoorOpenResult.Success)
                {
                    DoorNumber = doorNumber,
                    SiteExternalId = $"{siteExternalId:00000}"
                };

                // Toggle priority: an opening error first, then no lockers opened (which also
                // zeroes the count), then more than two opens. With the count at 3, the fourth
                // result becomes NoMoreDoors.
                if (_pickUpMyDeliveryToggles.ErrorOpeningLocker)
                {
                    doorOpenResult.DoorOpenResult = DoorOpenResult.FatalError;
                    _errorOpeningDoors = true;
                }
                else if (!_pickUpMyDeliveryToggles.AnyLockersOpened)
                {
                    doorOpenResult.DoorOpenResult = DoorOpenResult.FatalError;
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
                    // Only successes raise the count that the other branches test.
                    _doorOpenedCount++;
                    TrackEvent("LockerOpened");
                    ShowLockerOpenPage(doorOpenResult);
                    break;
                case DoorOpenResult.Cancelled:
                    // A cancel after at least one open counts as finished; with none opened, it
                    // goes back to the lockers-found page.
                    if (_doorOpenedCount > 0)
                    {
                        TrackEvent("Complete");
                        ShowCompletePage();
                    }
                    else
                    {
                        ShowLockersFoundPage();
                    }
                    break;
                case DoorOpenResult.NoMoreDoors:
                case DoorOpenResult.FatalError:
                    // An earlier error outweighs opened doors. For example, one open, then an
                    // Error, then NoMoreDoors shows the error page, not the complete page.
                    if (_errorOpeningDoors)
                    {
                        TrackEvent("ErrorOpeningLockers");
                        ShowErrorOpeningLockersPage();
                    }
                    else if(_doorOpenedCount == 0)
                    {
                        TrackEvent("NoLockersOpened");
                        ShowNoLockersOpenedPage();
                    }
                    else
                    {
                        // Forcing false makes ReopeningCompleteConfirmedAsync show the complete
                        // page instead of trying another door.
                        _openAnotherLocker = false;
                        await ReopeningCompleteConfirmedAsync();
                    }
                    break;
                case DoorOpenResult.NoLongerAvailableForOperation:
                case DoorOpenResult.Error:
                case DoorOpenResult.UnableToConnect:
                    // These results are only remembered as an error, and the next door is tried at
                    // once without a page. The loop ends when the service returns some other
                    // result.
                    _errorOpeningDoors = true;
                    await OpenNextLockerAsync();
                    break;
            }
        }

        public async Task ReopeningCompleteConfirmedAsync()
        {
            // _openAnotherLocker holds the choice OpeningCompleteAsync saved; BeginPickUpMyDelivery
            // and the no-more-doors branch above set it false, and with it false this finishes
            // with the complete page.
            if (_openAnotherLocker)
            {
                TrackEvent("OpenNextLocker");
                await OpenAnotherLockerAsync();
            }
            else
            {
                TrackEvent("Complete");
                ShowCompletePage();
            }
        }

        private async Task OpenAnotherLockerAsync()
        {
            // Shows the opening page again without resetting the count or the open flag, so the
            // count covers every door opened in this pass.
            ShowLockerOpeningPage();
            await OpenNextLockerAsync();
        }

        private void FoundRentedLock(RentedDoorScanResult rentedDoorScanResult, bool foundDefaultDoor)
        {
            var appLock = rentedDoorScanResult.AppLock;
            // The label becomes the group header on the lockers-found list, colon included.
            string label = ResourceStrings.AppLockerDoorOpening_AvailableDoors + ":";
            if(_showDefaultDoor)
            {
                if(foundDefaultDoor)
                {
                    label = ResourceStrings.AppLockerDoorOpening_OtherAvailableDoors + ":";
                }
                if(rentedDoorScanResult.IsDefaultDoor)
                {
                    label = ResourceStrings.AppLockerDoorOpening_MyDefaultDoor + ":";
                }
            }
            // The title joins the site id and door number, so site "00042" door 7 gives "00042 -
            // Door 7"; Index is the door number.
            var newDoor = new DoorMultiStageSelectLabelOption {
                Id = appLock.Id,
                Title = $"{rentedDoorScanResult.SiteExternalId} - Door {rentedDoorScanResult.DoorNumber}",
                Detail = string.Empty,
                Index = rentedDoorScanResult.DoorNumber,
                GroupHeader = label,
                AppLock = appLock
            };
            DoorOptions.Add(newDoor);
        }

        private async Task<bool> IsBluetoothAvailable()
        {
            string methodId = ClassName + ".[IsBluetoothAvailable]";
            bool bluetoothIsAvailable;

            // Under toggles the BLE service is not asked at all.
            if (_pickUpMyDeliveryToggles.UseControlToggles)
            {
                bluetoothIsAvailable = _pickUpMyDeliveryToggles.BluetoothAvailable;
                _logger.LogDebug($"{methodId} Using PickUpMyDeliveryControlToggles - Is Bluetooth Available [{bluetoothIsAvailable}]");
            }
            else
            {
                bluetoothIsAvailable = await _bleAvailabilityService.CheckBleAvailability();
                _logger.LogDebug($"{methodId} Is Bluetooth Available Checked - Is Bluetooth Available [{bluetoothIsAvailable}]");
            }

            return bluetoothIsAvailable;
        }

        private bool WasBluetoothAvailable()
        {
            string methodId = ClassName + ".[WasBluetoothAvailable]";
            bool bluetoothWasAvailable;

            // Under toggles this runs only after IsBluetoothAvailable passed on the same toggle; a
            // false toggle here throws rather than returning false.
            if (_pickUpMyDeliveryToggles.UseControlToggles)
            {
                if (!_pickUpMyDeliveryToggles.BluetoothAvailable)
                {
                    throw new Exception("We should not get here. If bluetooth is not available we should have already displayed Bluetooth Not Available Page");
                }
                bluetoothWasAvailable = true;
                _logger.LogDebug($"{methodId} Using PickUpMyDelivery Control Toggles - Was Bluetooth Available [{bluetoothWasAvailable}]");
            }
            else
            {
                // A missing result counts as Bluetooth unavailable, as does an Unavailable scan
                // result.
                bluetoothWasAvailable = _findNearbyLocksComplete != null && _findNearbyLocksComplete.Result != FindNearbyLocksComplete.FindLocksResult.Unavailable;
                _logger.LogDebug($"{methodId} Was Bluetooth Available Checked - Was Bluetooth Available [{bluetoothWasAvailable}]");
            }

            return bluetoothWasAvailable;
        }

        private bool ErrorWhileScanning()
        {
            string methodId = ClassName + ".[ErrorWhileScanning]";
            bool errorWhileScanning;

            if (_pickUpMyDeliveryToggles.UseControlToggles)
            {
                errorWhileScanning = _pickUpMyDeliveryToggles.ErrorWhileScanning;
                _logger.LogDebug($"{methodId} Using PickUpMyDelivery Control Toggles - Error While Scanning [{errorWhileScanning}]");
            }
            else
            {
                // Reached only after WasBluetoothAvailable returned true, which in this branch
                // means the result is not null. Only a timeout counts as a scanning error.
                errorWhileScanning = _findNearbyLocksComplete.Result == FindNearbyLocksComplete.FindLocksResult.Timeout;
                _logger.LogDebug($"{methodId} Error While Scanning Checked - Error While Scanning [{errorWhileScanning}]");
            }

            return errorWhileScanning;
        }

        private bool AnyLocksFound()
        {
            string methodId = ClassName + ".[AnyLocksFound]";
            bool anyLocksFound;

            if (_pickUpMyDeliveryToggles.UseControlToggles)
            {
                anyLocksFound = _pickUpMyDeliveryToggles.AnyLocksFound;
                _logger.LogDebug($"{methodId} Using PickUpMyDelivery Control Toggles - Any Locks Found [{anyLocksFound}]");
            }
            else
            {
                // A result with no lock collection counts as no locks found.
                anyLocksFound = _findNearbyLocksComplete.Locks != null ? _findNearbyLocksComplete.Locks.HasLocks : false;
                _logger.LogDebug($"{methodId} Any Locks Found Checked - Any Locks Found [{anyLocksFound}]");
            }

            return anyLocksFound;
        }

        private void TryCancel(string key)
        {
            string methodId = ClassName + ".[TryCancel]";
            _logger.LogDebug(methodId + " Key " + key);
            CancellationTokenSource cancellationTokenSource = null;
            // Same lookup as the scan handler: a missing key is logged and skipped, and a null
            // cache cancels nothing because the token stays null.
            if (_applicationFastCache.CancellationTokenSources?.TryGetValue(key, out cancellationTokenSource) == false)
            {
                _logger.LogError(methodId + $" cannot find {key} cancellation token in cache");
                return;
            }

            cancellationTokenSource?.Cancel();
        }

        private void ShowMenu()
        {
            string methodId = ClassName + ".[ShowMenu]";
            _logger.LogInfo(methodId + " Showing Main Menu");
            // Pops to the root page; the flow id is kept unless the caller has already reset it.
            _navigationService.PopToRoot();
        }

        private void ShowBluetoothNotAvailablePage()
        {
            string methodId = ClassName + ".[ShowBluetoothNotAvailablePage]";
            _logger.LogInfo(methodId + " Bluetooth is not available, showing PickUpMyDelivery Bluetooth Is Not Available page");
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.PickUpMyDeliveryBluetoothIsNotAvailablePage(this));
        }

        private void ShowErrorWhileScanningPage()
        {
            string methodId = ClassName + ".[ShowErrorWhileScanningPage]";
            _logger.LogError(methodId + " Error while scanning, showing PickUpMyDelivery Error Page");
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.PickupMyDeliveryErrorPage(this));
        }

        private void ShowNoLockersFoundPage()
        {
            string methodId = ClassName + ".[ShowNoLockersFoundPage]";
            _logger.LogInfo(methodId + " Showing PickUpMyDelivery No Lockers Found Page");
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.PickUpMyDeliveryNoLockersFoundPage(this));
        }

        private void ShowNoLockersOpenedPage()
        {
            string methodId = ClassName + ".[ShowNoLockersOpenedPage]";
            _logger.LogInfo(methodId + " Showing PickUpMyDelivery No Lockers Opened Page");
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.PickUpMyDeliveryNoLockersOpenedPage(this));
        }

        private void ShowLockerSearchPage()
        {
            string methodId = ClassName + ".[ShowLockerSearchPage]";
            _logger.LogInfo(methodId + " Starting a bluetooth scan, showing PickUpMyDelivery Locker Search page");
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.PickUpMyDeliveryLockerSearchPage(this));
        }

        private void ShowLockersFoundPage()
        {
            string methodId = ClassName + ".[ShowLockersFoundPage]";
            _logger.LogInfo(methodId + " Showing PickUpMyDelivery Lockers Found Page");
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.PickUpMyDeliveryLockersFoundPage(this));
        }

        private void ShowLockerOpeningPage()
        {
            string methodId = ClassName + ".[ShowLockerOpeningPage]";
            _logger.LogInfo(methodId + " Showing PickUpMyDelivery Locker Opening Page");
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.PickUpMyDeliveryLockerOpeningPage(this));
        }

        private void ShowLockerOpenPage(SiteDoorLockOpenResult doorOpenResult)
        {
            string methodId = ClassName + ".[ShowLockerOpenPage]";
            _logger.LogInfo(methodId + " Showing Locker Open Page");
            // Uses Display rather than DisplayAndRemovePrevious, as does the error-opening page;
            // the other pages here use DisplayAndRemovePrevious.
            _navigationService.Display(_pageBuilder.PickUpMyDeliveryLockerOpenPage(this, doorOpenResult));
        }

        private void ShowErrorOpeningLockersPage()
        {
            string methodId = ClassName + ".[ShowErrorOpeningLockersPage]";
            _logger.LogInfo(methodId + " Showing Error Opening Lockers Page");
            _navigationService.Display(_pageBuilder.PickUpMyDeliveryErrorOpeningLockersPage(this));
        }

        private void ShowDoorStillOpenPage()
        {
            string methodId = ClassName + ".[ShowDoorStillOpenPage]";
            _logger.LogInfo(methodId + " Showing Door Still Open Page");
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.PickUpMyDeliveryDoorStillOpenPage(this));
        }

        private void ShowCompletePage()
        {
            string methodId = ClassName + ".[ShowCompletePage]";
            // Reached from a cancel after opens, from no more doors after an open, or from a
            // finished choice; it does not clear the flow id.
            _logger.LogInfo(methodId + " Showing Reopen Complete Page");
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.PickUpMyDeliveryCompletePage(this));
        }
    }
    
    public class Foo
    {
        public Foo(){}
    }

    /// <summary>
    /// Thrown by StartAgainAsync when there is no flow id to continue with.
    /// </summary>
    public class PickUpMyDeliveryManagerException : Exception
    {
        public PickUpMyDeliveryManagerException(string message)
            : base(message)
        {
        }
    }
}
