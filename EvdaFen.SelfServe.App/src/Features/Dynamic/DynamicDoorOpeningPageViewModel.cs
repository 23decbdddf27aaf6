/*
 * Runs a locker page that opens doors one at a time for a collection or a return and then shows
 * how the run ended. When the page first appears, ProcessLocks prepares the lock controller for
 * the current mode and calls OpenNextDoor, which asks the controller for a door and branches on
 * the result. On success a door-open modal is shown and the page subscribes to its messages.
 * Closing that modal either finishes a return or opens the next door for a collection. The fields
 * _doorOpenedCount and _collectionErrorInProcess carry state across this chain and decide which
 * end screen appears, while the commands hand off to the application controller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Common.Services.UserPreferenceData;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.App.Workflows.OTA;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.Dynamic;

public class DynamicDoorOpeningPageViewModel : SecureViewModelBase
{
    /// <summary>
    /// Bracketed prefix for log method ids, giving for example
    /// "[DynamicDoorOpeningPageViewModel].[OpenNextDoor]".
    /// </summary>
    private static string ClassName => $"[{nameof(DynamicDoorOpeningPageViewModel)}]";

    // Services

    private readonly IModalService _modalService;
    private readonly IMessagingCenter _messagingCenter;
    private readonly ILockController _lockController;
    private readonly IAnalyticsAdapter _analyticsAdapter;
    private readonly IReturnsLockerSearchService _returnsLockerSearchService;
    private readonly IApplicationFastCache _applicationFastCache;
    private readonly IMainThreadService _mainThreadService;
    private readonly INavigationService _navigationService;
    private readonly IPageBuilder _pageBuilder;
    private readonly IOtaManager _otaManager;
    private readonly ICollectionCodeConfigurationService _collectionCodeConfigurationService;
    private readonly IUserPreferenceService _userPreferenceService;

    /// <summary>
    /// Counts Success results since ProcessLocks reset it. At a terminal result, zero selects a
    /// "none found" screen and any higher count selects the completed screen.
    /// </summary>
    private int _doorOpenedCount;
    /// <summary>
    /// Set to true in the constructor and cleared at the start of ProcessLocks. Only an appearance
    /// while it is still true starts the door sequence.
    /// </summary>
    private bool _initialLoad;
    /// <summary>
    /// Set by an Error or FatalError result and not reset anywhere in this class, so it outlasts
    /// every later result in the same page instance.
    /// </summary>
    private bool _collectionErrorInProcess;

    private DoorOpenMode _pageMode;
    private DoorOpeningDisplayMode _displayMode;
    private string _pageHeaderText;
    private PageHeaderControl.Icons _pageHeaderIcon;
    private bool _searchAgainVisible;
    /// <summary>
    /// Filled in Init from the collection-code configuration, not in the constructor.
    /// </summary>
    private bool _collectionCodeButtonVisible;

    public bool CollectionCodeButtonVisible
    {
        get => _collectionCodeButtonVisible;
        set => SetProperty(ref _collectionCodeButtonVisible, value);
    }

    public IList<EvdaFen.AppLockAccess.IAppLockModel> AppLocks { get; set; }
    public ICommand DoneCommand { get; set; }
    public ICommand StartScanCommand { get; set; }
    public ICommand ReturnMoreItemsCommand { get; set; }
    public ICommand StartJobBasedCollectionCommand { get; set; }

    public DoorOpenMode PageMode
    {
        get => _pageMode;
        set
        {
            // PageTitle is set before the backing field, and from the incoming value. Any mode
            // other than Collection gets the returns title.
            PageTitle = value == DoorOpenMode.Collection
                ? Resources.Dynamic_PickUpMyDelivery
                : Resources.Dynamic_DropOffMyReturn;
            SetProperty(ref _pageMode, value);
        }
    }

    public DoorOpeningDisplayMode DisplayMode
    {
        get => _displayMode;
        set => SetProperty(ref _displayMode, value);
    }

    public string PageHeaderText
    {
        get => _pageHeaderText;
        set => SetProperty(ref _pageHeaderText, value);
    }

    public PageHeaderControl.Icons PageHeaderIcon
    {
        get => _pageHeaderIcon;
        set => SetProperty(ref _pageHeaderIcon, value);
    }

    public bool SearchAgainVisible
    {
        get => _searchAgainVisible;
        set => SetProperty(ref _searchAgainVisible, value);
    }

    public DynamicDoorOpeningPageViewModel(
        IDynamicDoorService dynamicDoorService,
        IModalService modalService,
        IMessagingCenter messagingCenter,
        ILockController lockController,
        ISettingsService settingsService,
        IAnalyticsAdapter analyticsAdapter,
        IReturnsLockerSearchService returnsLockerSearchService,
        IApplicationFastCache applicationFastCache,
        IMainThreadService mainThreadService,
        INavigationService navigationService,
        IPageBuilder pageBuilder,
        IApplicationController applicationController,
        ICollectionManager collectionManager,
        IOtaManager otaManager,
        ICollectionCodeConfigurationService collectionCodeConfigurationService,
        IUserPreferenceService userPreferenceService
    )
    {
        // Captured by the constructor's lambdas so their log lines carry the constructor's method
        // id.
        var methodId = ClassName + ".[DynamicDoorOpeningPageViewModel].ctor";

        _modalService = modalService;
        _messagingCenter = messagingCenter;
        _lockController = lockController;
        _analyticsAdapter = analyticsAdapter;
        _returnsLockerSearchService = returnsLockerSearchService;
        _applicationFastCache = applicationFastCache;
        _mainThreadService = mainThreadService;
        _navigationService = navigationService;
        _pageBuilder = pageBuilder;
        _otaManager = otaManager;
        _collectionCodeConfigurationService = collectionCodeConfigurationService;
        _userPreferenceService = userPreferenceService;
        // Makes the first OnAppearing run ProcessLocks.
        _initialLoad = true;

        // Written to the backing field rather than the property, so no change notification is
        // raised during construction. The EnableDynamicRetry setting decides the initial
        // visibility.
        _searchAgainVisible = settingsService.GetBoolSetting(
            EvdaFen.SelfServe.Core.Enums.Setting.EnableDynamicRetry
        );

        // A one-shot handler: it removes its own subscription before cancelling. Only this lambda
        // captures dynamicDoorService, because the service is not kept in a field.
        _messagingCenter.Subscribe<Sleep>(
            this,
            "Sleep",
            (Sleep message) =>
            {
                _messagingCenter.Unsubscribe<Sleep>(this, "Sleep");

                Logger.LogDebug(
                    $"{methodId} Subscription for [Sleep] invoked for message id {message.Guid}."
                );

                dynamicDoorService.CancelOpening();
            }
        );

        DoneCommand = Xamarin.CommunityToolkit.ObjectModel.CommandFactory.Create(async () =>
        {
            // A finished return moves on to sending the items verified for it, if any.
            if (PageMode == DoorOpenMode.Return)
            {
                await Controller.RouteBasedOnState();
                return;
            }
            Controller.ShowHomePage();
        });

        // Cancel goes to the home page in every mode, unlike Done, which routes by state for
        // returns.
        CancelCommand = Xamarin.CommunityToolkit.ObjectModel.CommandFactory.Create(() =>
        {
            Controller.ShowHomePage();
        });

        // Only Collection restarts the collection scan. Return and any other mode start the
        // returns scan.
        StartScanCommand = Xamarin.CommunityToolkit.ObjectModel.CommandFactory.Create(() =>
        {
            if (PageMode == DoorOpenMode.Collection)
            {
                Controller.StartDynamicCollections();
            }
            else
            {
                Controller.StartDynamicReturns();
            }
        });

        // Logs the analytics event before starting the returns flow, whatever PageMode is.
        ReturnMoreItemsCommand = Xamarin.CommunityToolkit.ObjectModel.CommandFactory.Create(() =>
        {
            Logger.LogDebug(methodId + " ReturnMoreItemsCommand executed");
            _analyticsAdapter.TrackReturnsMakeAnotherReturn();
            Controller.StartDynamicReturns();
        });

        StartJobBasedCollectionCommand = Xamarin.CommunityToolkit.ObjectModel.CommandFactory.Create(
            async () =>
            {
                await StartCollectionCodeFlow();
            }
        );

        // Starting header shown while the first door is being opened. OpenNextDoor replaces these
        // values once it has a terminal result.
        PageHeaderText = Resources.Dynamic_OpeningLocker;
        PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
        DisplayMode = DoorOpeningDisplayMode.OpeningDoors;
    }

    public override void Init(object initData)
    {
        // Base initialisation runs first, then button visibility is recomputed on every Init call.
        base.Init(initData);

        CollectionCodeButtonVisible =
            _collectionCodeConfigurationService.IsJobBasedSettingsOnAndMixedModeFieldCompany();
    }

    public override void OnAppearing()
    {
        Logger.LogDebug("DynamicDoorOpeningPageViewModel.OnAppearing");

        if (_initialLoad)
        {
            Logger.LogDebug(
                "DynamicDoorOpeningPageViewModel.OnAppearing - the initial load so processing locks"
            );

            // Runs on the thread pool without being awaited, so OnAppearing returns at once while
            // the doors are prepared and opened.
            Task.Run(async () => await ProcessLocks());
        }
        else
        {
            Logger.LogDebug(
                "DynamicDoorOpeningPageViewModel.OnAppearing - not the initial load"
            );
        }
    }

    private string GetDoorOpenModalTitle(int? doorNumber, string siteExternalId)
    {
        // A missing door number or a blank site id falls back to the default returns title, even
        // in Collection mode.
        if (doorNumber == null || string.IsNullOrWhiteSpace(siteExternalId))
        {
            return Resources.DoorOpenModal_DefaultReturnsTitle;
        }

        // For example, door 7 at site "A1": an enhanced return formats only the 7, and every other
        // case formats "A1" and then 7 into the standard title.
        if (_pageMode == DoorOpenMode.Return && App.ReturnsToggles.ReturnsEnhancementsOn)
        {
            return string.Format(Resources.DoorOpenModal_Title_Enhanced, doorNumber);
        }

        return string.Format(Resources.DoorOpenModal_Title, siteExternalId, doorNumber);
    }

    private string GetTemporaryAccessText(
        int? doorNumber,
        EvdaFen.Enums.AppLockerKeyTypes keyTypeUsed
    )
    {
        // The text appears only when a door number is known and an engineer temporary access key
        // opened the door. Otherwise the modal gets an empty string.
        if (doorNumber == null || keyTypeUsed != EvdaFen.Enums.AppLockerKeyTypes.EngineerTemporaryAccessKey)
        {
            return string.Empty;
        }

        return string.Format(Resources.DoorOpenModal_TemporaryAccessText, doorNumber);
    }

    private async Task<bool> OpenNextDoor()
    {
        // Returns true on every path. Its callers here discard the value and rely on the page
        // properties it sets.
        var methodId = ClassName + ".[OpenNextDoor]";

        Logger.LogDebug("Entered method OpenNextDoor");
        Logger.LogDebug("About to use door service to attempt to open a door");

        SiteDoorLockOpenResult doorOpenResult;

        // When enhancements and control toggles are both on, the controller is bypassed and a
        // fixed result is built from the DoorOpened toggle. This applies only in Return mode.
        if (_pageMode == DoorOpenMode.Return && App.ReturnsToggles.ReturnsEnhancementsOn)
        {
            if (App.ReturnsToggles.UseControlToggles)
            {
                if (App.ReturnsToggles.DoorOpened)
                {
                    doorOpenResult = new SiteDoorLockOpenResult(DoorOpenResult.Success)
                    {
                        DoorNumber = 5,
                        SiteExternalId = "12345"
                    };
                }
                else
                {
                    doorOpenResult = new SiteDoorLockOpenResult(DoorOpenResult.NoMoreDoors);
                }
            }
            else
            {
                doorOpenResult = await _lockController.OpenNextDoorAsync();
            }
        }
        else
        {
            doorOpenResult = await _lockController.OpenNextDoorAsync();
        }

        Logger.LogDebug($"Door service returned [{doorOpenResult.DoorOpenResult}]");

        // Error and FatalError set _collectionErrorInProcess before recursing, so a later
        // Cancelled, SignInFailed or NoMoreDoors result shows the processing error rather than
        // "complete" or "none found". NoLongerAvailableForOperation and UnableToConnect recurse
        // without setting it. Each recursion awaits another controller call, so a run of
        // non-terminal results nests one call deeper per door.
        switch (doorOpenResult.DoorOpenResult)
        {
            case DoorOpenResult.Success:
                // Each success adds to the count used later to tell "completed" from "none found".
                DisplayMode = DoorOpeningDisplayMode.DoorOpened;
                _doorOpenedCount++;

                // The handlers are registered before the modal is shown, so the modal's closing
                // message cannot be missed.
                SubscribeToDoorModalServiceMessages();

                if (_pageMode == DoorOpenMode.Return && App.ReturnsToggles.ReturnsEnhancementsOn)
                {
                    // An enhanced return shows the locker bank number built from the site id as
                    // the modal's secondary text, in place of the temporary-access text.
                    _analyticsAdapter.TrackReturnsLockerOpened();

                    _modalService.ShowDoorOpenModal(
                        PageMode,
                        GetDoorOpenModalTitle(
                            doorOpenResult.DoorNumber,
                            doorOpenResult.SiteExternalId
                        ),
                        string.Format(
                            Resources.ReturnItems_LockerBank_Number,
                            doorOpenResult.SiteExternalId
                        )
                    );
                }
                else
                {
                    _modalService.ShowDoorOpenModal(
                        PageMode,
                        GetDoorOpenModalTitle(
                            doorOpenResult.DoorNumber,
                            doorOpenResult.SiteExternalId
                        ),
                        GetTemporaryAccessText(
                            doorOpenResult.DoorNumber,
                            doorOpenResult.KeyTypeUsed
                        )
                    );
                }
                break;
            case DoorOpenResult.Cancelled:
            case DoorOpenResult.SignInFailed:
            case DoorOpenResult.NoMoreDoors:
                // The error flag takes priority over the opened count: even after doors were
                // opened, one earlier Error or FatalError result ends the run on the error screen.
                if (_collectionErrorInProcess)
                {
                    DisplayMode = DoorOpeningDisplayMode.Error;
                    PageHeaderText = Resources.Common_ProcessingError;
                    PageHeaderIcon = PageHeaderControl.Icons.Error;
                }
                else if (_doorOpenedCount == 0)
                {
                    if (PageMode == DoorOpenMode.Return)
                    {
                        if (
                            App.ReturnsToggles.ReturnsEnhancementsOn
                            && _applicationFastCache.EfficientReturn
                        )
                        {
                            // This branch depends on whether the site has available doors that the
                            // scan did not find. Both outcomes navigate to a new page instead of
                            // changing this page's display mode.
                            if (
                                _returnsLockerSearchService
                                    .CheckAvailableDoorsAtSiteNotFoundInScan()
                            )
                            {
                                Logger.LogDebug(
                                    methodId
                                        + " Other available lockers at site not found in scan - showing HELPER page"
                                );
                                OpenOtherLockerBanks();
                                _analyticsAdapter.TrackReturnsOtherAvailableLockersNotInScan();
                            }
                            else
                            {
                                Logger.LogDebug(
                                    methodId
                                        + " No other available lockers at site - showing no other doors available"
                                );
                                OpenNoAvailableLockersFound();
                                _analyticsAdapter.TrackReturnsNoOtherAvailableLockers();
                            }
                        }
                        else
                        {
                            // This is the plain returns path used when enhancements or
                            // EfficientReturn are off.
                            DisplayMode = DoorOpeningDisplayMode.NoDoorsOpened;
                            PageHeaderText = Resources.Dynamic_NoLockersFound;
                            PageHeaderIcon = PageHeaderControl.Icons.Error;
                        }
                    }
                    else
                    {
                        // Collection, and any mode other than Return, ends here when no door
                        // opened.
                        DisplayMode = DoorOpeningDisplayMode.NoDoorsOpened;
                        PageHeaderText = Resources.Dynamic_NoDeliveriesFound;
                        PageHeaderIcon = PageHeaderControl.Icons.Error;
                    }
                }
                else
                {
                    // This screen is reached only with at least one opened door and no earlier
                    // error.
                    DisplayMode = DoorOpeningDisplayMode.OpeningCollectionsDoorsCompleted;
                    PageHeaderText = Resources.CollectItems_Complete;
                    PageHeaderIcon = PageHeaderControl.Icons.Ok;
                }
                break;
            case DoorOpenResult.Error:
            case DoorOpenResult.FatalError:
                // For example, Error then Success then NoMoreDoors leaves the count at 1 with the
                // flag set, so the final result shows the processing error.
                _collectionErrorInProcess = true;
                await OpenNextDoor();
                break;
            case DoorOpenResult.NoLongerAvailableForOperation:
            case DoorOpenResult.UnableToConnect:
                // These results move on to the next door without touching the count or the flag.
                // For example, UnableToConnect followed by NoMoreDoors, with the count still 0,
                // ends on a "none found" screen.
                await OpenNextDoor();
                break;
        }

        return true;
    }

    private async Task ProcessLocks()
    {
        // Cleared before the first await, so an appearance that follows after ProcessLocks has
        // started does not begin a second sequence.
        _initialLoad = false;

        // Collection and Return are checked separately. Any other mode skips preparation but still
        // tries to open a door.
        if (PageMode == DoorOpenMode.Collection)
        {
            await _lockController.PrepareToOpenDynamicDoorsForCollection();
        }

        if (PageMode == DoorOpenMode.Return)
        {
            await _lockController.PrepareToOpenDynamicDoorsForReturn();
        }

        // The count is reset after preparation and before the first door, so the end screen
        // reflects only this run.
        _doorOpenedCount = 0;

        await OpenNextDoor();
    }

    private void SubscribeToDoorModalServiceMessages()
    {
        var methodId = ClassName + ".[SubscribeToDoorModalServiceMessages]";

        // Proceeding to verify only removes both subscriptions. A DoorOpenModalClosed from the
        // same modal is then ignored until the next Success subscribes again.
        _messagingCenter.Subscribe<ModalService>(
            this,
            "DoorOpenModalProceedToVerify",
            (ModalService message) =>
            {
                Logger.LogDebug($"{methodId} Subscription for [Sleep] invoked for message id NO GUID YET.");
                UnsubscribeFromDoorModalServiceMessages();
            }
        );

        // In Return mode, closing the modal ends the flow after a single door. In Collection mode
        // it opens the next door, so collections continue door by door until a terminal result.
        // That call is not awaited, so it runs fire-and-forget inside the message handler.
        _messagingCenter.Subscribe<ModalService>(
            this,
            "DoorOpenModalClosed",
            (ModalService message) =>
            {
                Logger.LogDebug($"{methodId} Subscription for [Sleep] invoked for message id NO GUID YET.");
                UnsubscribeFromDoorModalServiceMessages();

                if (PageMode == DoorOpenMode.Return)
                {
                    // In Return mode the run ends after the first door whose modal is closed,
                    // whatever the controller would offer next.
                    PageHeaderText = Resources.ReturnItems_ReturnsComplete;
                    DisplayMode = DoorOpeningDisplayMode.OpeningReturnDoorsCompleted;
                    PageHeaderIcon = PageHeaderControl.Icons.Ok;
                }
                else
                {
                    // Each closed modal in Collection mode starts another OpenNextDoor, which can
                    // succeed and subscribe again. That cycle is what walks through the collection
                    // doors.
                    OpenNextDoor();
                }
            }
        );
    }

    private void UnsubscribeFromDoorModalServiceMessages()
    {
        var methodId = ClassName + ".[UnsubscribeFromDoorModalServiceMessages]";

        // Both message keys are removed together, so whichever message arrives first is the only
        // one handled for that modal.
        Logger.LogDebug(methodId + " Unsubscribing from ModalService messages");

        _messagingCenter.Unsubscribe<ModalService>(this, "DoorOpenModalProceedToVerify");
        _messagingCenter.Unsubscribe<ModalService>(this, "DoorOpenModalClosed");
    }

    private void OpenOtherLockerBanks()
    {
        // The navigation is sent to the main thread because OpenNextDoor can run on the thread
        // pool started in OnAppearing.
        _mainThreadService.RunOnMainThread(async () =>
        {
            // The current page is captured before the push, because CurrentPage refers to the new
            // page once the push completes. Removing the captured page afterwards replaces this
            // page in the stack.
            var previousPage = _navigationService.CurrentPage;
            await _navigationService.PushAsync(_pageBuilder.OtherLockerBanks());
            _navigationService.Remove(previousPage);
        });
    }

    private void OpenNoAvailableLockersFound()
    {
        _mainThreadService.RunOnMainThread(async () =>
        {
            // The same capture, push and remove order as OpenOtherLockerBanks, so this page is
            // replaced by the no-available-lockers page.
            var previousPage = _navigationService.CurrentPage;
            await _navigationService.PushAsync(_pageBuilder.NoAvailableLockers());
            _navigationService.Remove(previousPage);
        });
    }

    private async Task StartCollectionCodeFlow()
    {
        var methodId = ClassName + ".[StartCollectionCodeFlow]";
        var hasSeenInformation = false;

        // A stored preference skips the popup entirely.
        var hasCollectionCode = _userPreferenceService.GetHasCollectionCode();
        if (!hasCollectionCode)
        {
            // Shown only when no collection code is stored. The popup's result alone decides
            // whether the flow goes on.
            hasSeenInformation = await _modalService.ShowPopupQuestionModal(
                Resources.DynamicCollection_UseCollectionCodePopupTitle,
                Resources.DynamicCollection_UseCollectionCodePopupMessage,
                Resources.Common_Continue,
                Resources.Common_Cancel
            );
        }

        // Three cases. A stored preference proceeds without storing again, an accepted popup
        // stores the preference and proceeds, and a declined popup does nothing.
        if (hasSeenInformation || hasCollectionCode)
        {
            if (hasSeenInformation)
            {
                _userPreferenceService.StoreHasCollectionCode(true);
            }

            Logger.LogDebug(methodId + " StartJobBasedCollectionCommand executed");

            _analyticsAdapter.TrackStartJobBasedFromCollectionsCompletePage();
            // Starting the OTA manager is the last step, taken after the analytics event has been
            // tracked.
            _otaManager.Start();
        }
    }
}
