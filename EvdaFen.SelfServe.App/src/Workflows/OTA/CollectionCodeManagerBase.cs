/*
 * Runs the collection-code flow for opening lockers. It looks up deliveries for a company and
 * collection code, resolves their sites, scans over Bluetooth for nearby locks, and opens doors
 * one at a time, pushing a page for each outcome. SearchForDeliveries fills Deliveries and Sites,
 * and DisplaySite or the single-site branch sets Site; StartOpeningLockers then uses Site and
 * Deliveries to choose targeted lock ids or an untargeted scan. Scan completion, door closing and
 * reopen completion arrive as messaging-center messages, each subscribed just before the work that
 * raises it and unsubscribed when it fires. Two semaphores guard flags shared between user stop
 * calls and these callbacks, and subclasses supply the class name, token, anonymous flag and event
 * tracking.
 */
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Core;
using EvdaFen.SelfServe.Core.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Workflows.OTA
{
	// This class represents a cross cutting and / or common set of methods that can be used by OTA Map or OTA CollectionCode
	public abstract class CollectionCodeManagerBase : IOtaManager
	{
		protected readonly IAnalyticsAdapter AnalyticsAdapter;
		protected readonly ILogger Logger;
		protected readonly IPageBuilder PageBuilder;
		protected readonly INavigationService NavigationService;
		private readonly IMainThreadService _mainThreadService;
		private readonly IOtaDeliveryInfoService _otaDeliveryInfoService;
		private readonly ILockController _lockController;
		private readonly IMessagingCenter _messagingCenter;
		private readonly ILockerInfoService _lockerInfoService;
		private readonly IApplicationFastCache _applicationFastCache;
		private readonly IEntityService<Site> _siteEntityService;
		private readonly IConnectivityService _connectivityService;
		private readonly IBleAvailabilityService _bleAvailabilityService;
		private readonly ITimerService _timerService;
		private readonly IApplicationController _applicationController;
		private readonly IAppConfiguration _appConfiguration;
		private readonly ICollectionCodeReopenLockerManager _collectionCodeReopenLockerManagerBase;
		private readonly ICollectionCodeSingleReopenLockerManager _collectionCodeSingleReopenLockerManager;
		protected readonly Guid CollectionCodeFlowId;
		/// <summary>
		/// Guards the check-and-set of _searchCancellationFlag in StopSearchingAsync and the
		/// post-open bookkeeping in OpenNextDoor.
		/// </summary>
		private readonly SemaphoreSlim _stopSemaphore;
		/// <summary>
		/// Claimed by the first caller of ShouldNavFromSearchingForDeliveries after a search
		/// starts; once true, neither the finishing search nor CancelSearchForDeliveries navigates
		/// again until SearchForDeliveries clears it.
		/// </summary>
		private bool _searchForDeliveriesCancelled;
		/// <summary>
		/// Guards _searchForDeliveriesCancelled, and is also held by the scan-complete handler
		/// while it processes a scan result.
		/// </summary>
		private readonly SemaphoreSlim _searchForDeliveriesCancelledSem;
		/// <summary>
		/// Set only by the open timer's Elapsed handler and never cleared by this class, so once
		/// one door-opening attempt has timed out, StopOpeningAsync always navigates back.
		/// </summary>
		private bool _openCancellationTimerHasElapsed;
		/// <summary>
		/// Cleared when a scan starts; set by StopSearchingAsync or after the scan-complete handler
		/// runs, so whichever comes first decides whether the scan result is acted on.
		/// </summary>
		private bool _searchCancellationFlag;
		private bool _openCancellationFlag;
		/// <summary>
		/// Last scan result, read by WasBluetoothAvailable, ErrorWhileScanning and AnyLocksFound.
		/// </summary>
		private FindNearbyLocksComplete _findNearbyLocksComplete;
		private System.Timers.Timer _openCancellationTimer;
		/// <summary>
		/// True from a successful open until the next DoorClosed message arrives;
		/// DoorClosedContinue reads it.
		/// </summary>
		private bool _doorOpen;
		/// <summary>
		/// Records whether any door opened since the scan completed, so that NoMoreDoors can be
		/// told apart as finished versus nothing opened.
		/// </summary>
		private bool _doorHasPreviouslyOpened;


		protected abstract string ClassName { get; }
		protected abstract string AuthenticatedToken { get; }
		protected abstract bool Anonymous { get; }
		public abstract void StartWithPrompt();
		protected abstract void TrackEvent(string eventName, Dictionary<string, string> payload = null);
		public OtaDetails Deliveries { get; private set; }
		public bool SearchForDeliveriesError { get; private set; }
		public string CompanyCode { get; protected set; }
		public string CollectionCode { get; private set; }
		public SiteDoorLockOpenResult LastOpenResult { get; private set; }
		public Site Site { get; private set; }
		/// <summary>
		/// Replaced with a new empty list at the start of every search, then filled only with sites
		/// that pass IsSiteValid.
		/// </summary>
		public List<Site> Sites { get; set; }
		public event EventHandler OpeningLock;
		protected CollectionCodeManagerBase(ILogger logger,
											IAnalyticsAdapter analyticsAdapter,
											INavigationService navigationService,
											IPageBuilder pageBuilder,
											IMainThreadService mainThreadService,
											IOtaDeliveryInfoService otaDeliveryInfoService,
											ILockController lockController,
											IMessagingCenter messagingCenter,
											ILockerInfoService lockerInfoService,
											IApplicationFastCache applicationFastCache,
											IEntityService<Site> siteEntityService,
											IConnectivityService connectivityService, 
											IBleAvailabilityService bleAvailabilityService,
											ITimerService timerService,
											IApplicationController applicationController,
											IAppConfiguration appConfiguration,
											ICollectionCodeReopenLockerManager collectionCodeReopenLockerManagerBase,
											ICollectionCodeSingleReopenLockerManager collectionCodeSingleReopenLockerManager)
		{
			var methodId = ClassName + ".[CTOR]";
			logger.LogDebug(methodId + " Entered method");
			Logger = logger;
			AnalyticsAdapter = analyticsAdapter;
			NavigationService = navigationService;
			PageBuilder = pageBuilder;
			_mainThreadService = mainThreadService;
			_otaDeliveryInfoService = otaDeliveryInfoService;
			_lockController = lockController;
			_messagingCenter = messagingCenter;
			_lockerInfoService = lockerInfoService;
			_applicationFastCache = applicationFastCache;
			_siteEntityService = siteEntityService;
			_connectivityService = connectivityService;
			_bleAvailabilityService = bleAvailabilityService;
			_timerService = timerService;
			_applicationController = applicationController;
			_appConfiguration = appConfiguration;
			_collectionCodeReopenLockerManagerBase = collectionCodeReopenLockerManagerBase;
			_collectionCodeSingleReopenLockerManager = collectionCodeSingleReopenLockerManager;
			// An initial count of 1 makes each semaphore act as a mutex.
			_stopSemaphore = new SemaphoreSlim(1);
			_searchForDeliveriesCancelledSem = new SemaphoreSlim(1);
			// One id per manager instance, logged so that log lines from one flow can be grouped
			// together.
			CollectionCodeFlowId = Guid.NewGuid();
			Logger.LogDebug($"{methodId} Generated new Collection Code Flow Id: [{CollectionCodeFlowId}]");
		}
		public virtual void Start()
		{
			var methodId = ClassName + ".[Start]";
			Logger.LogDebug(methodId + " Entered method");

            // Start clears both the error flag and the previous collection code before showing the
            // entry page.
            SearchForDeliveriesError = false;
            CollectionCode = string.Empty;
            TrackEvent("Start");
            ShowAddCollectionDetailsPage();
        }
        /// <summary>
        /// Unlike Start, this keeps CollectionCode from the previous search.
        /// </summary>
        public void StartAgain()
        {
            string methodId = ClassName + ".[StartAgain]";
            Logger.LogDebug(methodId + " Entered method");

            SearchForDeliveriesError = false;
            TrackEvent("StartAgain");
            ShowAddCollectionDetailsPage();
        }

        public void CollectionsCompleteDone()
        {
            string methodId = ClassName + ".[CollectionsCompleteDone]";
            Logger.LogDebug(methodId + " Entered method");

            SearchForDeliveriesError = false;
            DoneOta();
        }

        /// <summary>
        /// Assigns the sign-in page as MainPage rather than pushing onto the shell stack.
        /// </summary>
        public virtual void DoneOta() 
        {
            TrackEvent("Done");
            ShowSignInPage();
        }

        public void RaiseViewOnMapEvent()
        {
            TrackEvent("ViewOnMap");
        }

        /// <summary>
        /// Does nothing here; subclasses may override it.
        /// </summary>
        public virtual void CancelOta()
        {
        }

        public async Task Cancel()
        {
            await NavigationService.ShellClosePageAsync();
        }

        public async Task SearchForDeliveries(string companyCode, string collectionCode)
        {
            var methodId = ClassName + ".[SearchForDeliveries]";
            Logger.LogDebug(methodId + " Entered method");
            // Re-arms the one-shot navigation claim under the semaphore, so this search can
            // navigate exactly once unless CancelSearchForDeliveries claims it first.
            _searchForDeliveriesCancelledSem.Wait();
            _searchForDeliveriesCancelled = false;
            _searchForDeliveriesCancelledSem.Release();
            ShowFindingDeliveryDetailsPage();
            // The measured time is handed to EnsureTimeElapsed with a 1000 ms target before most
            // result pages are shown.
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            SearchForDeliveriesError = false;
            CompanyCode = companyCode;
            CollectionCode = collectionCode;
            AddTrackingFor("SearchingForDeliveries");

            var anySuccessfullyDelivered = false;

            Sites = new List<Site>();
            try
            {
                // The company code is upper-cased and the collection code is passed unchanged; a
                // null companyCode throws here and is handled by the catch below.
                Deliveries = await _otaDeliveryInfoService.GetDeliveryInfo(companyCode.ToUpper(), collectionCode);
                if (Deliveries?.Items != null)
                {
                    // Only Delivered status counts; for example, items with statuses Pending and
                    // Delivered give true, while all Pending gives false.
                    anySuccessfullyDelivered = Deliveries.Items.Any(d => d.Status == OtaDeliveryStatus.Delivered);

                    if (anySuccessfullyDelivered)
                    {
                        // If delivered items exist but none yields a valid site, the error page is
                        // shown and the method returns before the outcome branches below.
                        await PopulateSitesForDeliveries();
                        if (Sites.Count == 0)
                        {
                            ShowRetrieveDeliveryDetailsErrorPage();
                            return;
                        }
                    }
                }
            }
            catch
            {
                if (ShouldNavFromSearchingForDeliveries())
                {
                    await EnsureTimeElapsed(1000, stopWatch);
                    ShowRetrieveDeliveryDetailsErrorPage();
                    AddTrackingFor("SearchingForDeliveriesFailed");
                }
                return;
            }

            // A null result sends the user back to the entry page with SearchForDeliveriesError
            // set, rather than to the error page.
            if (Deliveries == null)
            {
                Logger.LogDebug(methodId + " no delivery information found for company code [" + companyCode + "] and collection code [" + collectionCode + "]");

                if (ShouldNavFromSearchingForDeliveries())
                {
                    Logger.LogDebug(methodId + " no delivery information found and need to navigate");
                    SearchForDeliveriesError = true;
                    await EnsureTimeElapsed(1000, stopWatch);
                    ShowAddCollectionDetailsPage();
                    AddTrackingFor("DeliveriesNotFound");
                }
            }
            else if (anySuccessfullyDelivered == false)
            {
                Logger.LogDebug(methodId + " delivery not yet successful for company code [" + companyCode + "] and collection code [" + collectionCode + "]");

                if (ShouldNavFromSearchingForDeliveries())
                {
                    Logger.LogDebug(methodId + " delivery not yet successful and need to navigate");
                    SearchForDeliveriesError = true;
                    await EnsureTimeElapsed(1000, stopWatch);
                    ShowRetrieveDeliveryDetailsErrorPage();
                    AddTrackingFor("DeliveryNotSuccessful");
                    Logger.LogDebug(methodId + " unsuccessful delivery found for companyCode = " + companyCode + " and collectionCode = " + collectionCode);
                }
            }
            else
            { 
                Logger.LogDebug(methodId + " successful delivery found for companyCode = " + companyCode + " and collectionCode = " + collectionCode);

                if (ShouldNavFromSearchingForDeliveries())
                {
                    // Sites is non-empty here, because an empty list after a delivered result
                    // already returned above. Several sites lead to a choice page without the
                    // minimum-time wait; a single site is selected directly.
                    if (Sites.Count > 1)
                    {
                        var page = PageBuilder.MultipleDeliverySitesPage(this);
                        AddTrackingFor("MultipleDeliverySitesFound");
                        await NavigationService.ShellPushPageAsync(page);
                    }
                    else
                    {
                        Site = Sites[0];
                        await EnsureTimeElapsed(1000, stopWatch);
                        var page = PageBuilder.OTADeliveryDetailsFound(this);
                        AddTrackingFor("DeliveryFound");
                        await NavigationService.ShellPushPageAsync(page);
                    }
                }
			}
		}

		/// <summary>
		/// First throws if siteId is not in Sites, so callers must pass an id taken from the
		/// current Sites list.
		/// </summary>
		public async Task DisplaySite(int siteId)
		{
			Site = Sites.First(o => o.Id == siteId);
			var page = PageBuilder.OTADeliveryDetailsFound(this);
			AddTrackingFor("SiteSelected");
			await NavigationService.ShellPushPageAsync(page);
		}

        /// <summary>
        /// Claims the navigation flag so that the running search, when it finishes, does not
        /// navigate over the restarted entry page.
        /// </summary>
        public void CancelSearchForDeliveries()
        {
            if (ShouldNavFromSearchingForDeliveries())
            {
                StartAgain();
            }
        }
		/// <summary>
		/// Opens only the lockers matched to the delivery when any can be resolved; otherwise it
		/// scans with no lock filter.
		/// </summary>
		public async Task StartOpeningLockers()
		{
			var methodId = ClassName + ".[StartOpeningLockers]";
			Logger.LogDebug(methodId + " Entered method");
			var lockIdsForDelivery = await GetLockIdsForDelivery();
			if (lockIdsForDelivery != null && lockIdsForDelivery.Any())
			{
                await StartOpeningLockersWithTargettedLockers(lockIdsForDelivery);
			}
			else
			{
				await StartOpeningLockersWithBruteForce();
			}

		}

		public async Task StartOpeningLockersWithBruteForce()
		{
			var methodId = ClassName + ".[StartOpeningLockersWithBruteForce]";
			Logger.LogDebug(methodId + " Entered method");
			TrackEvent("BruteForceBegin");
			await StartSearching();
		}

		public async Task StartReopeningLastLockerOnly()
		{
			var methodId = ClassName + ".[StartReopeningLastLockerOnly]";
			Logger.LogDebug(methodId + " Entered method");
			TrackEvent("ReopenLastLocker");

			// Subscribes before StartAsync so that a ReopenComplete raised while StartAsync runs
			// still reaches this handler.
			HandleCompleteReopen();
			await _collectionCodeSingleReopenLockerManager.StartAsync();
		}

		public async Task StartReopeningPreviousLockers()
		{
			var methodId = ClassName + ".[StartReopeningPreviousLockers]";
			Logger.LogDebug(methodId + " Entered method");
			TrackEvent("ReopenPreviousLockers");

			HandleCompleteReopen();
			await _collectionCodeReopenLockerManagerBase.StartAsync();
		}


        protected async Task PopulateSitesForDeliveries()
        {
            // Collects each distinct site of delivered items; for example, delivered items at
            // sites 5, 5 and 7 lead to two lookups, for 5 and 7.
            var siteIds = Deliveries.Items.Where(o => o.Status == OtaDeliveryStatus.Delivered && o.SiteId.HasValue).Select(o => o.SiteId).Distinct().ToList();

            foreach (var siteId in siteIds)
            {
                if (!siteId.HasValue)
                {
                    return;
                }

                // The second argument is true when the device is offline.
                var site = await _siteEntityService.GetEntity(siteId.Value, !_connectivityService.IsConnected, AuthenticatedToken);
                if (IsSiteValid(site))
                {
                    Sites.Add(site);
                }
                else
                {
                    // An invalid or missing site is skipped and tracked, so Sites can end up
                    // shorter than siteIds.
                    AddTrackingFor("NoSiteData");
                }
            }
        }

        /// <summary>
        /// Every tracked search event carries both codes, with null values sent as the text "NULL".
        /// </summary>
        void AddTrackingFor(string eventName)
        {
            TrackEvent(eventName, new Dictionary<string, string>
            {
                { "CompanyCode", CompanyCode ?? "NULL" },
                { "CollectionCode", CollectionCode ?? "NULL" },
            });
        }

        /// <summary>
        /// A site is valid only with an address, a non-blank name and a non-blank postal code.
        /// </summary>
        bool IsSiteValid(Site site)
        {
            if (site == null || site.Address == null)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(site.Name))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(site.Address.PostalCode))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// An atomic test-and-set: the first caller after a search starts gets true, and every
        /// later caller gets false until SearchForDeliveries resets the flag.
        /// </summary>
        bool ShouldNavFromSearchingForDeliveries()
        {
            var shouldNav = false;

            _searchForDeliveriesCancelledSem.Wait();

            if (!_searchForDeliveriesCancelled)
            {
                _searchForDeliveriesCancelled = true;
                shouldNav = true;
            }

            _searchForDeliveriesCancelledSem.Release();

            return shouldNav;
        }

        protected async Task StartOpeningLockersWithTargettedLockers(int[] lockIds)
        {
            var methodId = ClassName + ".[StartOpeningLockersWithTargettedLockers]";
            Logger.LogDebug(methodId + " lockIds = " + string.Join(",", lockIds));
            TrackEvent("TargettedOpenBegin");
            await StartSearching(lockIds);
        }

		/// <summary>
		/// Matches delivery items to lockers on door number plus site id and returns the distinct
		/// lock ids. For example, an item for door 3 at site 12 and a locker with door 3, site 12
		/// and LockId 40 yield 40. It returns null when Site, lockers, Deliveries or Items is null,
		/// and an empty array when nothing matches.
		/// </summary>
		protected async Task<int[]> GetLockIdsForDelivery()
		{
			if (Site != null)
			{
				var lockers = await _lockerInfoService.GetLockerInfosAsync(Site?.Id, null, AccessStrategy.Cached, AuthenticatedToken);
				if (lockers != null)
				{
					return Deliveries?.Items?
						.Where(i => i.SiteId.HasValue)
						.Join(
							lockers.Where(o => o.DoorNumber.HasValue),
							di => new { di.DoorNumber, SiteId = di.SiteId.Value },
							li => new { li.DoorNumber, li.SiteId },
							(di, li) => li.LockId
						)
						.Distinct()
						.ToArray();
				}
			}

			return null;
		}

		async Task StartSearching(int[] lockIds = null)
		{
			var methodId = ClassName + ".[StartSearching]";
			Logger.LogDebug(methodId + " Entered Method");
			
			// Without Bluetooth, the flow shows the not-available page and never subscribes or
			// scans.
			if (await IsBluetoothAvailable() == false)
			{
				TrackEvent("BluetoothIsNotAvailable");
				ShowBluetoothIsNotAvailablePage();
				return;
			}


			// The spinner push and flag reset must come before HandleCompleteScan, and the
			// subscription must exist before FindNearbyLocksAsync, or a fast completion message
			// could be missed.
			InitialiseSearching();
			HandleCompleteScan();

			// The flag was cleared just above, so it is true here only if a stop or a completion
			// arrived in between.
			if (!_searchCancellationFlag)
			{
				await ScanForLockersWithDeliveries(lockIds);
			}
		}

		private async Task<bool> IsBluetoothAvailable()
		{
			// The simulator toggle skips both the delay and the real availability check.
			if (App.FeatureToggles.UseBleLockSimulator == true)
			{
				return true;
			}

			await Task.Delay(500);
			return await _bleAvailabilityService.CheckBleAvailability();
		}

		void InitialiseSearching()
		{
			// The push is dispatched to the main thread and is not awaited, so the flag below is
			// cleared before the page necessarily appears.
			_mainThreadService.RunOnMainThread(async () => {
				await NavigationService.ShellPushPageAsync(PageBuilder.OTASpinnerPage(this));
			});
			_searchCancellationFlag = false;
		}



		void OnOpeningLock(EventArgs e)
		{
			var methodId = ClassName + ".[OnOpeningLock]";
			Logger.LogDebug(methodId + " Entered Method");
			OpeningLock?.Invoke(this, e);
		}

		// You can press stop at any time and expect the library to do nothing after stopping
		public async Task StopSearchingAsync()
		{
			var methodId = ClassName + ".[StopSearchingAsync]";
			Logger.LogDebug(methodId + " Stopping locker search");
			// Only the first stop after a scan starts cancels the search token and navigates back;
			// later calls, or a call after the scan-complete handler has set the flag, do nothing.
			await _stopSemaphore.WaitAsync();
			bool shouldNav = false;
			if (!_searchCancellationFlag) // this check and assignment need to be atomic hence within the semaphore
			{
				shouldNav = true;
				_searchCancellationFlag = true;
				TryCancel("CancellationTokenSourceForLockerSearchingKey");
			}
			_stopSemaphore.Release();
			if (shouldNav)
			{
				await CancelSearchOrOpening();
			}
		}

		// You can press stop at any time and expect the library to do nothing after stopping
		public async Task StopOpeningAsync()
		{
			// Before any door-opening timeout has elapsed, this only cancels the token and leaves
			// the current page, so the pending OpenNextDoor result decides what is shown next.
			var methodId = ClassName + ".[StopOpeningAsync]";
			Logger.LogDebug(methodId + " Stopping locker open");
			TryCancel("CancellationTokenSourceForLockerOpeningKey");
			// take as a given once the timer has elapsed that the user will have entered at least one code
			// hence we want to try and open the last locker
			// there might be potential issues here - i.e. the device could still be talking to one locker but there may be a case
			// that we should have already opened what gets opened in the next call in which case we may not be able to open it
			// unless we closed it - to do this would need some more investigation around any calls that might be outstanding
			if (_openCancellationTimerHasElapsed)
			{
				await CancelSearchOrOpening();
			}
		}

		private async Task CancelSearchOrOpening()
		{
			// Tracks the return and then closes the current shell page through Cancel.
			TrackEvent("ReturnToDeliveryDetails");
			await Cancel(); // CALLS INTO THIS CLASS
		}

		void HandleDoorClosed()
		{
			var methodId = ClassName + ".[HandleDoorClosed]";
			Logger.LogDebug(methodId + " Entered method");

			// A one-shot subscription: the first DoorClosed message unsubscribes and clears
			// _doorOpen.
			_messagingCenter.Subscribe<DynamicDoorService>(this, "DoorClosed", (message) => { 
				Logger.LogDebug("CollectionCodeManagerBase.ctor Subscription for [DynamicDoorService] invoked for message id NO GUID IN THIS MESSAGE YET.");
				_messagingCenter.Unsubscribe<DynamicDoorService>(this, "DoorClosed");
				_doorOpen = false;
			});
		}

		void HandleCompleteReopen()
		{
			var methodId = ClassName + ".[HandleCompleteReopen]";

			Logger.LogDebug($"{methodId} Unsubscribing from ReopenComplete message to prevent multiple subscriptions");
			// Removing any earlier subscription first means repeated reopen starts leave a single
			// handler.
			_messagingCenter.Unsubscribe<IReopenLockerManager, ReopenComplete>(this, "ReopenComplete");

			Logger.LogDebug($"{methodId} Subscribing to ReopenComplete message");
			_messagingCenter.Subscribe<IReopenLockerManager, ReopenComplete>(this, "ReopenComplete", async (sender, message) =>
			{
				Logger.LogDebug($"{methodId} Subscription for [{nameof(IReopenLockerManager)} - {nameof(ReopenComplete)}] invoked for message id {message.Guid}.");
				Logger.LogDebug($"{methodId} Unsubscribing from ReopenComplete message");
				_messagingCenter.Unsubscribe<IReopenLockerManager, ReopenComplete>(this, "ReopenComplete");
				// After a reopen completes, the normal door-by-door opening resumes with the
				// spinner.
				await ContinueOpening();
			});
		}

		void HandleCompleteScan()
		{
			var methodId = ClassName + ".[HandleCompleteScan]";
			Logger.LogDebug($"{methodId} Unsubscribing from FindNearbyLocksComplete message to prevent multiple subscriptions");
			// Same pattern as the reopen subscription: clear, subscribe, and unsubscribe on first
			// delivery.
			_messagingCenter.Unsubscribe<LockController, FindNearbyLocksComplete>(this, "FindNearbyLocksComplete");

			Logger.LogDebug($"{methodId} Subscribing to FindNearbyLocksComplete message");
			_messagingCenter.Subscribe<LockController, FindNearbyLocksComplete>(this, "FindNearbyLocksComplete", async (sender, message) =>
			{
				Logger.LogDebug($"{methodId} Subscription for [{nameof(LockController)} - {nameof(FindNearbyLocksComplete)}] invoked for message id {message.Guid}.");
				Logger.LogDebug($"{methodId} Unsubscribing from FindNearbyLocksComplete message");
				_messagingCenter.Unsubscribe<LockController, FindNearbyLocksComplete>(this, "FindNearbyLocksComplete");
				// The scan result is acted on only if no stop has set the flag; setting it
				// afterwards makes a later StopSearchingAsync a no-op that does not navigate.
				await _searchForDeliveriesCancelledSem.WaitAsync();
				if (!_searchCancellationFlag)
				{
					await HandleCompleteScanMessage(message);
					_searchCancellationFlag = true;
				}
				_searchForDeliveriesCancelledSem.Release();
			});
		}

		async Task HandleCompleteScanMessage(FindNearbyLocksComplete message)
		{
			_findNearbyLocksComplete = message;
			var methodId = ClassName + ".[HandleCompleteScanMessage]";

			CancellationTokenSource cancellationTokenSourceForLockerSearching = null;
			// A missing token is only logged and processing continues; if the token dictionary
			// itself is null, nothing is logged.
			if (_applicationFastCache.CancellationTokenSources?.TryGetValue("CancellationTokenSourceForLockerSearchingKey", out cancellationTokenSourceForLockerSearching) == false)
			{
				Logger.LogError(methodId + " cannot find search cancellation token in cache");
			}
            // Navigates back only when the token has been cancelled and the stop flag is also set.
            if (cancellationTokenSourceForLockerSearching?.IsCancellationRequested == true && _searchCancellationFlag)
			{
				Logger.LogDebug(methodId + " SEARCH CANCELLED");
				await CancelSearchOrOpening();
				return;
			}
			// The checks run in order: Bluetooth, then timeout, then no locks.
			// WasBluetoothAvailable also returns false for a null message, so the later checks
			// never read a null result.
			if (WasBluetoothAvailable() == false)
			{
				TrackEvent("BluetoothIsNotAvailable");
				ShowBluetoothIsNotAvailablePage();
				return;
			}
			if (ErrorWhileScanning())
			{
				TrackEvent("ScanError");
				ShowErrorWhileScanningPage();
				return;
			}
			if (AnyLocksFound() == false)
			{
				TrackEvent("DoorsNotFound");
				ShowDoorsNotFoundPage();
				return;
			}

            // The controller is prepared with the upper-cased company code before the first door,
            // and the opened-door record is reset for this scan.
            _lockController.PrepareToOpenDoorsWithCollectionCode(CompanyCode.ToUpper(), CollectionCode, Anonymous);
			_doorHasPreviouslyOpened = false;
			await OpenNextDoor();
		}

		public async Task DoorClosedContinue()
		{
			TrackEvent("DoorClosedContinue");
			// If no DoorClosed message has arrived since the last successful open, the still-open
			// page is shown instead of opening the next door.
			if (_doorOpen)
			{
				_mainThreadService.RunOnMainThread(async () => {
					TrackEvent("DoorStillOpen");
					await NavigationService.ShellPushPageAsync(PageBuilder.OTADoorStillOpenPage(this));
				});
			}
			else
			{
				await ContinueOpening();
			}
		}

		public async Task ContinueOpening()
		{
			// Shows the spinner, dispatched and not awaited, and then opens the next door.
			_mainThreadService.RunOnMainThread(async () => {
				await NavigationService.ShellPushPageAsync(PageBuilder.OTASpinnerPage(this));
			});
			await OpenNextDoor();
		}

		async Task OpenNextDoor()
		{
			var methodId = ClassName + ".[OpenNextDoor]";
			Logger.LogDebug(methodId + " Entered method");

			// this ensures that the CancelSearchOrOpen() call is cancelled at
			// some point if the device hangs
			_openCancellationTimer = new System.Timers.Timer(_appConfiguration.DoorOpeningTimeoutDurationMilliseconds);
			_openCancellationTimer.Elapsed += OpenCancellationTimer_Elapsed;
			_openCancellationTimer.AutoReset = false;
			_openCancellationTimer.Start();

			OnOpeningLock(new EventArgs());
			// Subscribes for the door-closed message before the open call so that a close after
			// this open clears _doorOpen.
			HandleDoorClosed();

			TrackEvent("OpeningLocker");
            LastOpenResult = await _lockController.OpenNextDoorAsync(false);

			// The timer is stopped and detached under the stop semaphore once the controller
			// returns, so a late elapse cannot mark this finished attempt.
			await _stopSemaphore.WaitAsync();
			_openCancellationTimer.Stop();
			_openCancellationTimer.Elapsed -= OpenCancellationTimer_Elapsed;

			if (LastOpenResult.DoorOpenResult == DoorOpenResult.Success)
			{
				_doorOpen = true;
			}
			
			if (!_openCancellationFlag) // this check and assignment need to be atomic hence within the semaphore
			{
				_openCancellationFlag = true;
			}
			_stopSemaphore.Release();

			// Outcome mapping: Success shows the door-open page; NoMoreDoors completes the flow if
			// a door opened earlier in this scan and otherwise shows doors-not-found; SignInFailed
			// returns to the details page; UnableToConnect and any other result show
			// doors-not-found with different tracking. For example, a success followed by
			// NoMoreDoors reaches the complete page.
			if (LastOpenResult.DoorOpenResult == DoorOpenResult.Success)
			{
				_doorHasPreviouslyOpened = true;
				ShowDoorOpenPage();
			}
			else if (LastOpenResult.DoorOpenResult == DoorOpenResult.NoMoreDoors)
			{
				if (_doorHasPreviouslyOpened)
				{
					TrackEvent("Complete");
					_mainThreadService.RunOnMainThread(async () => {
						await NavigationService.ShellPushPageAsync(PageBuilder.OTACollectionsCompletePage(this)); // CALLS INTO THIS CLASS
					});
				}
				else 
				{
					TrackEvent("DoorOpenError");
					_mainThreadService.RunOnMainThread(() => {
						ShowDoorsNotFoundPage();
					});
				}
			}
			else if (LastOpenResult.DoorOpenResult == DoorOpenResult.SignInFailed)
			{
				_mainThreadService.RunOnMainThread(async () => {
					await CancelSearchOrOpening();
				});
 			}
			else if (LastOpenResult.DoorOpenResult == DoorOpenResult.UnableToConnect)
			{
				TrackEvent("DoorOpenFatalError");
				_mainThreadService.RunOnMainThread(() => {
 					ShowDoorsNotFoundPage();
				});
 			}
			else
			{
				TrackEvent("DoorOpenError");
				_mainThreadService.RunOnMainThread(() => {
					ShowDoorsNotFoundPage();
				});
			}
		}

		async Task ScanForLockersWithDeliveries(int[] lockIds)
		{
			var methodId = ClassName + ".[ScanForLockersWithDeliveries]";
			Logger.LogDebug(methodId + " Entered Method");
			// lockIds is null for the untargeted scan.
			await _lockController.FindNearbyLocksAsync(lockIds);
		}

		/// <summary>
		/// Cancels the token source cached under key. A missing key is logged, and a null
		/// dictionary cancels nothing without logging.
		/// </summary>
		private void TryCancel(string key)
		{
			var methodId = ClassName + ".[TryCancel]";
			Logger.LogDebug(methodId + " Key " + key);
			CancellationTokenSource cancellationTokenSource = null;
			if (_applicationFastCache.CancellationTokenSources?.TryGetValue(key, out cancellationTokenSource) == false)
			{
				Logger.LogError(methodId + " cannot find " + key + " cancellation token in cache");
				return;
			}

			cancellationTokenSource?.Cancel();
		}

		private void OpenCancellationTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			var methodId = ClassName + ".[OpenCancellationTimer_Elapsed]";
			Logger.LogDebug(methodId + " Entered method");

			// AutoReset is already false; stopping and detaching here also keeps OpenNextDoor's
			// later detach harmless.
			_openCancellationTimerHasElapsed = true;
			_openCancellationTimer.Stop();
			_openCancellationTimer.Elapsed -= OpenCancellationTimer_Elapsed;
		}

		bool ErrorWhileScanning()
		{
			var methodId = ClassName + ".[ErrorWhileScanning]";
			// A Timeout result is treated as a scan error; other results pass this check.
			var returnResult = _findNearbyLocksComplete.Result == FindNearbyLocksComplete.FindLocksResult.Timeout;
			Logger.LogDebug($"{methodId} Error While Scanning Checked - Error While Scanning [{returnResult}]");
			return returnResult;
		}

		bool AnyLocksFound()
		{
			var methodId = ClassName + ".[AnyLocksFound]";
			// A null Locks value counts as no locks found.
			var returnResult = _findNearbyLocksComplete.Locks?.HasLocks ?? false;
			Logger.LogDebug($"{methodId} Any Locks Found Checked - Any Locks Found [{returnResult}]");
			return returnResult;
		}

		bool WasBluetoothAvailable()
		{
			var methodId = ClassName + ".[WasBluetoothAvailable]";
			var returnResult = _findNearbyLocksComplete != null && _findNearbyLocksComplete.Result != FindNearbyLocksComplete.FindLocksResult.Unavailable;
			Logger.LogDebug($"{methodId} Was Bluetooth Available Checked - Was Bluetooth Available [{returnResult}]");
			return returnResult;
		}

		private async Task EnsureTimeElapsed(int millisecondsToElapse, Stopwatch s)
		{
			if (s.IsRunning)
			{
				// Stopping freezes the elapsed time at the point the result is ready. For example,
				// a 300 ms lookup passes 1000 and 300 to the timer service.
				s.Stop();
			}
            await _timerService.EnsureTimeElapsedAsync(millisecondsToElapse, (int)s.ElapsedMilliseconds);
		}

		protected void ShowSignInPage()
		{
			var methodId = ClassName + ".[ShowSignInPage]";
			Logger.LogInfo(methodId + " Showing Sign In page");
            NavigationService.MainPage = PageBuilder.OTASignIn();
		}

		protected void ShowMenu()
		{
			var methodId = ClassName + ".[ShowMenu]";
			Logger.LogInfo(methodId + " Showing Main Menu");
			NavigationService.MainPage = PageBuilder.Main();
		}

        protected void ShowAddCollectionDetailsPage()
        {
            var methodId = ClassName + ".[ShowAddCollectionDetailsPage]";
            Logger.LogInfo($"{methodId} showing Add Collection Details page");
            // The entry page for collection details is the hamburger-menu page built around this
            // manager, set as MainPage.
            NavigationService.MainPage = PageBuilder.OTAHamburgerMenu(this);
        }

        void ShowFindingDeliveryDetailsPage()
        {
            var methodId = ClassName + ".[ShowFindingDeliveryDetailsPage]";
            Logger.LogInfo($"{methodId} showing Finding Delivery Details page");
            // Replaces the current page rather than stacking on it.
            NavigationService.DisplayAndRemovePrevious(PageBuilder.OTAFindingDeliveryDetails(this));
        }

        void ShowRetrieveDeliveryDetailsErrorPage()
        {
            var methodId = ClassName + ".[ShowRetrieveDeliveryDetailsErrorPage]";
            Logger.LogInfo($"{methodId} showing Retrieve Delivery Details Error page");
            // The push is started but not awaited; the returned task is discarded.
            var result = NavigationService.ShellPushPageAsync(PageBuilder.OTARetrieveDeliveryDetailsError(this));
        }

        void ShowDoorOpenPage()
        {
            var methodId = ClassName + ".[ShowDoorOpenPage]";
            Logger.LogInfo($"{methodId} showing Door Open Page");
            // Dispatched to the main thread because OpenNextDoor can reach this after awaiting the
            // lock controller.
            _mainThreadService.RunOnMainThread(() => {
                NavigationService.DisplayAndRemovePrevious(PageBuilder.OTADoorOpenPage(this));
            });
        }

        void ShowBluetoothIsNotAvailablePage()
        {
            var methodId = ClassName + ".[ShowBluetoothIsNotAvailablePage]";
            Logger.LogInfo($"{methodId} showing Bluetooth Is Not Available page");
            NavigationService.DisplayAndRemovePrevious(PageBuilder.OTABluetoothIsNotAvailable(this));
        }

        void ShowDoorsNotFoundPage()
        {
            var methodId = ClassName + ".[ShowDoorsNotFoundPage]";
            Logger.LogInfo(methodId + " Showing Doors Not Found Page");
            // Dispatched to the main thread, with the push not awaited, because the scan and open
            // callbacks can call this from any thread.
            _mainThreadService.RunOnMainThread(() => {
                _ = NavigationService.ShellPushPageAsync(PageBuilder.OTADoorsNotFoundPage(this));
            });
        }

        void ShowErrorWhileScanningPage()
        {
            var methodId = ClassName + ".[ShowErrorWhileScanningPage]";
            Logger.LogInfo(methodId + " Error while scanning, showing Error Page");
            _mainThreadService.RunOnMainThread(() => {
                _ = NavigationService.ShellPushPageAsync(PageBuilder.OTAErrorPage(this));
            });
        }
	}
}
