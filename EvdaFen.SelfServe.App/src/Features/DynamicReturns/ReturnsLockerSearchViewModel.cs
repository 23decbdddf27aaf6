/*
 * Drives the returns locker search screen. Init either rebuilds door-found state from flags
 * already held by the base class or starts a new scan. When the scan completes, ScanHasCompleted
 * sets the display mode, header title and icon. With the returns-enhancements toggle on,
 * UseReturnsEnhancementsFlow checks detected locks, connectivity and site data through the returns
 * search service, writes the efficient-return choice to the shared fast cache, tracks one
 * analytics outcome, and may replace this page with a helper page. The site-data result is kept in
 * _hasRetrievedSiteData, which ReturnDoorAvailableCommand reads later when the user opens a return
 * door.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using EvdaFen.SelfServe.App.Common.Config.Toggles;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.Core.Enums;
using Setting = EvdaFen.SelfServe.Core.Enums.Setting;
using EvdaFen.AppLockAccess;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    /// <summary>
    /// Scan state such as RentedDoorsFound, ReturnDoorAvailable, ErrorWhileScanning and
    /// BluetoothIsNotAvailable comes from the base class; this class only turns it into screen
    /// state and navigation.
    /// </summary>
    public class ReturnsLockerSearchViewModel : LockerSearchBaseViewModel
    {
        /// <summary>
        /// The same navigation service is also passed to the base constructor. This field is what
        /// the command and the page-replacing helpers use.
        /// </summary>
        protected readonly INavigationService NavigationService;

        private readonly IAnalyticsAdapter _analyticsAdapter;

        private readonly IReturnsLockerSearchService _returnsLockerSearchService;

        private readonly IApplicationFastCache _applicationFastCache;

        private readonly IPageBuilder _pageBuilder;

        private readonly IMainThreadService _mainThreadService;

        private readonly IDynamicScanImageService _dynamicScanImageService;

        private readonly IMultiSizeDoorsToggles _multiSizeDoorsToggles;

        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Backing field for the sticker image. A non-blank value makes SetDoorsFoundMode pick the
        /// sticker variant of the no-doors mode.
        /// </summary>
        private string _base64Image;

        /// <summary>
        /// Assigned only in the connected branch of UseReturnsEnhancementsFlow. On every other path
        /// it keeps its last value, which is false until that first assignment.
        /// </summary>
        private bool _hasRetrievedSiteData;

        public ICommand ReturnDoorAvailableCommand { get; set; }

        public string Base64Image
        {
            get => _base64Image;
            // Goes through SetProperty so the bound view can pick up the image, including when it
            // arrives later from the background load in the constructor.
            set => SetProperty(ref _base64Image, value);
        }

        /// <summary>
        /// Log prefix. With the method name added it gives ids such as
        /// "[ReturnsLockerSearchViewModel].[UseReturnsEnhancementsFlow]".
        /// </summary>
        private static string ClassName => $"[{nameof(ReturnsLockerSearchViewModel)}]";

        public ReturnsLockerSearchViewModel(
            IMessagingCenter messagingCenter,
            IPageBuilder pageBuilder,
            IDynamicScanImageService dynamicScanImageService,
            ILockController lockController,
            INavigationService navigationService,
            ILockerSearchManager lockerSearchManager,
            IAnalyticsAdapter analyticsAdapter,
            IReturnsLockerSearchService returnsLockerSearchService,
            IApplicationFastCache applicationFastCache,
            IMainThreadService mainThreadService,
            IMultiSizeDoorsToggles multiSizeDoorsToggles,
            ISettingsService settingsService)
            : base(messagingCenter, lockController, lockerSearchManager, navigationService)
        {
            _pageBuilder = pageBuilder;
            NavigationService = navigationService;
            _analyticsAdapter = analyticsAdapter;
            _returnsLockerSearchService = returnsLockerSearchService;
            _applicationFastCache = applicationFastCache;
            _settingsService = settingsService;
            _multiSizeDoorsToggles = multiSizeDoorsToggles;
            _dynamicScanImageService = dynamicScanImageService;
            _mainThreadService = mainThreadService;

            // Turns off the default door on this screen.
            ShowDefaultDoor = false;
            // Init runs this command when it is not restoring earlier results.
            StartScanCommand = new AsyncCommand(StartScanningForDoors);
            // Builds the door-opening page in return mode from the locks currently available for
            // dynamic use and navigates to it.
            ReturnDoorAvailableCommand = CommandFactory.Create(() =>
            {
                if (App.ReturnsToggles.ReturnsEnhancementsOn)
                {
                    Page dynamicDoorOpeningPage;
                    // Both branches build and push the same return-mode page. The site-data flag
                    // only changes which debug message is logged.
                    if (_hasRetrievedSiteData)
                    {
                        Logger.LogDebug("Return Door Available and Site Data Retrieved - will try and open a Return Door EFFICIENTLY");
                        dynamicDoorOpeningPage = _pageBuilder.OpenDynamicCollection(_lockController.Locks.AvailableForDynamic, DoorOpenMode.Return);
                        NavigationService.PushAsync(dynamicDoorOpeningPage);
                    }
                    else
                    {
                        Logger.LogDebug("Return Door Available but no Site Data - will open a Return Door by BRUTE FORCE");
                        dynamicDoorOpeningPage = _pageBuilder.OpenDynamicCollection(_lockController.Locks.AvailableForDynamic, DoorOpenMode.Return);
                        NavigationService.PushAsync(dynamicDoorOpeningPage);
                    }
                }
                else
                {
                    // With the toggle off, the push is sent through the main-thread service. With
                    // the toggle on, PushAsync is called directly from whatever thread runs the
                    // command.
                    var dynamicDoorOpeningPage = _pageBuilder.OpenDynamicCollection(_lockController.Locks.AvailableForDynamic, DoorOpenMode.Return);
                    _mainThreadService.RunOnMainThread(() => NavigationService.PushAsync(dynamicDoorOpeningPage));
                }
            });

            // The sticker image is loaded only when both enhancement toggles are off and the
            // company-sticker setting is on. Otherwise it stays null, and a no-doors result uses
            // the plain NoDoorsDetected mode.
            if (App.ReturnsToggles.ReturnsEnhancementsOn || _multiSizeDoorsToggles.MultiSizeDoorsEnhancementsOn)
            {
                Base64Image = null;
            }
            else
            {
                if (_settingsService.GetBoolSetting(Setting.DisplayFieldCompanySticker))
                {
                    // The image load is started and not awaited, so the constructor returns before
                    // Base64Image is set. If a scan finishes before the image arrives,
                    // SetDoorsFoundMode sees a blank image and picks the mode without the sticker.
                    Task.Run(async () =>
                    {
                        Base64Image = (await _dynamicScanImageService.GetDynamicScanImage(Controller.FieldCompanyConfiguration.FieldCompanyId)).Image;
                    });
                }
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Only a boxed true counts as a restore request. It recomputes flags and the display
            // mode without scanning. Any other value, including null or false, starts a new scan.
            if(initData is bool b && b == true)
            {
                // Order matters: SetDoorsFoundMode reads NoDoorsDetected, so UpdateDoorFoundFlag
                // must set it first.
                UpdateDynamicDoorFoundFlags();
                UpdateDoorFoundFlag();
                SetDoorsFoundMode();
            }
            else
            {
                StartScanCommand.Execute(null);
            }
        }

        protected override void UpdateDoorFoundFlag()
        {
            // Example: no error, no rented doors and no return door gives true. Any scan error
            // gives false, even when nothing was found, so the error case is handled as its own
            // state.
            NoDoorsDetected = !ErrorWhileScanning && !RentedDoorsFound && !ReturnDoorAvailable;
        }

        protected override async Task ScanHasCompleted()
        {
            // Checks run in priority order: Bluetooth being unavailable wins over a scan error,
            // and both win over any door results.
            if (BluetoothIsNotAvailable)
            {
                DisplayMode = LockerSearchDisplayMode.BluetoothIsNotAvailable;
            }
            else if (ErrorWhileScanning)
            {
                DisplayMode = LockerSearchDisplayMode.NoDoorsDetected;
                PageHeaderTitle = Resources.Dynamic_NoLockersFound;
            }
            else
            {
                // The returns-enhancements toggle chooses between the server-assisted flow and the
                // plain mode based only on the scan.
                if (App.ReturnsToggles.ReturnsEnhancementsOn)
                {
                    await UseReturnsEnhancementsFlow();
                }
                else
                {
                    SetDoorsFoundMode();
                }
            }
        }

        private void SetDoorsFoundMode()
        {
            // Defaults go first so the no-doors branches below can override the title.
            SetPageHeaderDefaults();
            if (RentedDoorsFound || ReturnDoorAvailable)
            {
                DisplayMode = LockerSearchDisplayMode.DoorsFound;
            }
            else
            {
                // If NoDoorsDetected was last computed from the current flags, reaching the else
                // branch means ErrorWhileScanning is set, because rented and return doors are both
                // already false here.
                if (NoDoorsDetected)
                {
                    PageHeaderTitle = Resources.Dynamic_NoLockersFound;

                    // A blank or whitespace image counts as no sticker.
                    if (string.IsNullOrWhiteSpace(Base64Image))
                    {
                        DisplayMode = LockerSearchDisplayMode.NoDoorsDetected;
                    }
                    else
                    {
                        DisplayMode = LockerSearchDisplayMode.NoDoorsDetectedWithSticker;
                    }
                }
                else
                {
                    DisplayMode = LockerSearchDisplayMode.NoDoorsDetected;
                    PageHeaderTitle = Resources.Dynamic_NoLockersFound;
                }
            }
        }

        private async Task UseReturnsEnhancementsFlow()
        {
            // Used as the prefix of every debug message in this method.
            var methodId = $"{ClassName}.[{nameof(UseReturnsEnhancementsFlow)}]";

            // Clears the cached locker info for the current sites each time the flow runs, before
            // any branch, so later screens do not read results from an earlier search.
            _applicationFastCache.LockerInfoAtCurrentSites = null;

            // If the scan found no locks at all, the result is "no lockers found" without checking
            // connectivity or site data.
            if (_lockController.Locks.All.Any() == false)
            {
                // NO DOORS DETECTED - SHOW NO LOCKERS FOUND                  

                Logger.LogDebug($"{methodId} No Doors Detected: showing No Lockers Found");
                PageHeaderTitle = Resources.Dynamic_NoLockersFound;
                PageHeaderIcon = PageHeaderControl.Icons.Error;
                DisplayMode = LockerSearchDisplayMode.NoDoorsDetected;
                _analyticsAdapter.TrackReturnsNoLockersDetected();
            }
            else
            {
                // Without connectivity, site data cannot be fetched, so any return is marked as
                // not efficient and only the scan result decides the screen.
                if (_returnsLockerSearchService.CheckConnectivity() == false)
                {
                    // NO CONNECTIVITY
                    _applicationFastCache.EfficientReturn = false;
                    // A return door was found offline, so the doors-found screen is shown and the
                    // command later opens a door by brute force.
                    if (ReturnDoorAvailable)
                    {
                        // RETURN LOCKER(S) AVAILABLE - GO BRUTEFORCE
                        Logger.LogDebug($"{methodId} No Data Connectivity: Return Locker Available so will BRUTE FORCE");
                        PageHeaderTitle = Resources.Dynamic_LockersFound;
                        PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
                        DisplayMode = LockerSearchDisplayMode.DoorsFound;
                        _analyticsAdapter.TrackReturnsAvailableLockersAndNoConnectivity();
                    }
                    else
                    {
                        // NO RETURN LOCKERS AVAILABLE - SHOW NO LOCKERS FOUND
                        Logger.LogDebug($"{methodId} No Data Connectivity: Locks Found but no Return Lockers Available so showing No Lockers Found");
                        PageHeaderTitle = Resources.Dynamic_NoLockersFound;
                        PageHeaderIcon = PageHeaderControl.Icons.Error;
                        DisplayMode = LockerSearchDisplayMode.NoDoorsDetected;
                        _analyticsAdapter.TrackReturnsNoAvailableLockersAndNoConnectivity();
                    }
                }
                else
                {
                    // The awaited result is stored in the field so ReturnDoorAvailableCommand can
                    // read it later.
                    _hasRetrievedSiteData = await _returnsLockerSearchService.CheckSiteData();

                    if(ReturnDoorAvailable)
                    {
                        if(_hasRetrievedSiteData)
                        {
                            // RETURN LOCKER(S) AVAILABLE AND CONNECTED TO SITE DATA

                            _applicationFastCache.EfficientReturn = true;
                            // Efficient mode is recorded before checking valid doors. It stays
                            // true even when the helper or no-available-lockers page is shown
                            // below.
                            Logger.LogDebug($"{methodId} Return Locker Available and Site Data Retrieved - can be EFFICIENT");

                            // Only whether the returned collection has any elements matters here.
                            // If it is empty, the flow falls through to the at-site checks.
                            var hasValidDoors = (await _returnsLockerSearchService.GetValidDoors()).Any(); 

                            Logger.LogDebug($"{methodId} {nameof(hasValidDoors)} = {hasValidDoors}");
                            
                            if (hasValidDoors)
                            {
                                // GO EFFICIENT
                                _analyticsAdapter.TrackReturnsAvailableAndPotentialLockersFound(_applicationFastCache.DynamicReturnsFlowId);
                                PageHeaderTitle = Resources.Dynamic_LockersFound;
                                PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
                                DisplayMode = LockerSearchDisplayMode.DoorsFound;
                            }
                            // AVAILABLE LOCKER BANK AT SITE NOT FOUND IN SCAN - SHOW HELPER PAGE
                            else if (_returnsLockerSearchService.CheckAvailableDoorsAtSiteNotFoundInScan())
                            {
                                // Neither helper branch sets DisplayMode or the header. This page
                                // keeps its earlier state while it is replaced on the main thread.
                                Logger.LogDebug($"{methodId} Other available lockers at site not found in scan - showing HELPER page");
                                OpenOtherLockerBanks();
                                _analyticsAdapter.TrackReturnsOtherAvailableLockersNotInScan();
                            }
                            // NO OTHER AVAILABLE LOCKERS AT SITE - SHOW NO OTHER DOORS AVAILABLE
                            else
                            {
                                // The site has no other available locker bank, so the
                                // no-available-lockers page replaces this page.
                                Logger.LogDebug($"{methodId} No other available lockers at site - showing no other doors available");
                                OpenNoAvailableLockersFound();
                                _analyticsAdapter.TrackReturnsNoOtherAvailableLockers();
                            }
                        }
                        else
                        {
                            // RETURN LOCKER(S) AVAILABLE NO SITE DATA - GO BRUTEFORCE
                            _applicationFastCache.EfficientReturn = false;
                            // A return door was found but site data could not be retrieved, so the
                            // return is marked as not efficient and the doors-found screen is
                            // shown.
                            Logger.LogDebug($"{methodId} No Site Data: Return Door Available so will BRUTE FORCE");
                            PageHeaderTitle = Resources.Dynamic_LockersFound;
                            PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
                            DisplayMode = LockerSearchDisplayMode.DoorsFound;
                            _analyticsAdapter.TrackReturnsAvailableLockersAndNoSiteData();
                        }
                    }
                    else
                    {
                        // No return door was found in the scan, but site data can still point to
                        // another locker bank, so the same helper and no-available-lockers checks
                        // are used as in the no-valid-doors case.
                        if (_hasRetrievedSiteData)
                        {
                            // NO RETURN LOCKER(S) AVAILABLE CONNECTED TO SITE DATA
                            _applicationFastCache.EfficientReturn = true;
                            Logger.LogDebug($"{methodId} No Return Locker Available but Site Data Retrieved - can be EFFICIENT");
                            _analyticsAdapter.TrackReturnsNoAvailableLockersWithSiteData();

                            // AVAILABLE LOCKER BANK AT SITE NOT FOUND IN SCAN - SHOW HELPER PAGE
                            if (_returnsLockerSearchService.CheckAvailableDoorsAtSiteNotFoundInScan())
                            {
                                Logger.LogDebug($"{methodId} Other available lockers at site not found in scan - showing HELPER page");
                                OpenOtherLockerBanks();
                                _analyticsAdapter.TrackReturnsOtherAvailableLockersNotInScan();
                            }
                            // NO OTHER AVAILABLE LOCKERS AT SITE - SHOW NO OTHER DOORS AVAILABLE
                            else
                            {
                                Logger.LogDebug($"{methodId} No other available lockers at site - showing no other doors available");
                                OpenNoAvailableLockersFound();
                                _analyticsAdapter.TrackReturnsNoOtherAvailableLockers();
                            }
                        }
                        else
                        {
                            // NO RETURN LOCKER(S) AVAILABLE NO SITE DATA - SHOW NO LOCKERS FOUND
                            _applicationFastCache.EfficientReturn = false;
                            // There is neither a return door nor site data, so "no lockers found"
                            // is the only possible result.
                            Logger.LogDebug($"{methodId} No Site Data: Locks Found but no Return Lockers Available so showing No Lockers Found");
                            PageHeaderTitle = Resources.Dynamic_NoLockersFound;
                            PageHeaderIcon = PageHeaderControl.Icons.Error;
                            DisplayMode = LockerSearchDisplayMode.NoDoorsDetected;
                            _analyticsAdapter.TrackReturnsNoAvailableLockersAndNoSiteData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the search page with the other-locker-banks page. The current page is captured
        /// before the push and removed after it, so Back skips the search page. The work is queued
        /// on the main thread and not awaited, so the calling flow returns before navigation
        /// finishes.
        /// </summary>
        private void OpenOtherLockerBanks()
        {
            _mainThreadService.RunOnMainThread(async () =>
            {
                var currentPage = NavigationService.CurrentPage;
                await NavigationService.PushAsync(_pageBuilder.OtherLockerBanks());
                NavigationService.Remove(currentPage);
            });
        }

        /// <summary>
        /// Same replace-current-page pattern as OpenOtherLockerBanks, here showing the
        /// no-available-lockers page.
        /// </summary>
        private void OpenNoAvailableLockersFound()
        {
            _mainThreadService.RunOnMainThread(async () =>
            {
                var currentPage = NavigationService.CurrentPage;
                await NavigationService.PushAsync(_pageBuilder.NoAvailableLockers());
                NavigationService.Remove(currentPage);
            });
        }
    }
}
