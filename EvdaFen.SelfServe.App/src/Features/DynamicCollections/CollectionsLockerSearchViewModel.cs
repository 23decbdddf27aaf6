/*
 * Drives a locker search screen for collections: on Init it starts a door scan, may fetch a
 * sticker image in the background, and reads whether the collection code button applies. When the
 * scan finishes, ScanHasCompleted turns the base class's scan flags into a DisplayMode and page
 * title. FindMyItemsCommand opens the dynamic collection page in collection mode.
 * CollectionCodeCommand asks for confirmation only the first time, stores that choice as a user
 * preference, then records an analytics event and starts the OTA manager.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Common.Services.UserPreferenceData;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static EvdaFen.SelfServe.Core.Enums.Setting;

namespace EvdaFen.SelfServe.App.Features.DynamicCollections
{
    /// <summary>
    /// Keeps every member through the Xamarin linker, since the view binds to them by name at
    /// runtime.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class CollectionsLockerSearchViewModel : LockerSearchBaseViewModel
    {
        protected readonly INavigationService NavigationService;
        private readonly IDynamicScanImageService _dynamicScanImageService;
        private readonly ISettingsService _settingsService;
        private readonly Workflows.OTA.IOtaManager _otaManager;
        private readonly ICollectionCodeConfigurationService _collectionCodeConfigurationService;
        private readonly IModalService _modalService;
        private readonly IUserPreferenceService _userPreferenceService;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly ICollectionManager _collectionManager;

        private string _base64Image;
        private bool _collectionCodeButtonVisible;

        /// <summary>
        /// Prefix for log messages, combined with a method name to form methodId.
        /// </summary>
        private static string ClassName => $"[CollectionsLockerSearchViewModel]";
        public ICommand FindMyItemsCommand { get; set; }

        public ICommand CollectionCodeCommand { get; set; }

        public string Base64Image
        {
            get => _base64Image;
            set => SetProperty(ref _base64Image, value);
        }

        public bool CollectionCodeButtonVisible
        {
            get => _collectionCodeButtonVisible;
            set => SetProperty(ref _collectionCodeButtonVisible, value);
        }

        public CollectionsLockerSearchViewModel(
            IMessagingCenter messagingCenter,
            IPageBuilder pageBuilder,
            IDynamicScanImageService dynamicScanImageService,
            ILockController lockController,
            INavigationService navigationService,
            ILockerSearchManager collectionsLockerSearchManager,
            ISettingsService settingsService,
            Workflows.OTA.IOtaManager otaManager,
            ICollectionManager collectionManager,
            ICollectionCodeConfigurationService collectionCodeConfigurationService,
            IAnalyticsAdapter analyticsAdapter,
            IModalService modalService,
            IUserPreferenceService userPreferenceService)
            : base(messagingCenter, lockController, collectionsLockerSearchManager, navigationService)
        {
            NavigationService = navigationService;
            _settingsService = settingsService;
            _otaManager = otaManager;
            _collectionManager = collectionManager;
            _collectionCodeConfigurationService = collectionCodeConfigurationService;
            _analyticsAdapter = analyticsAdapter;
            _modalService = modalService;
            _userPreferenceService = userPreferenceService;

            _dynamicScanImageService = dynamicScanImageService;

            // Keeps the default door hidden on this screen.
            ShowDefaultDoor = false;

            StartScanCommand = new AsyncCommand(
                StartScanningForDoors);
            
            FindMyItemsCommand = CommandFactory.Create(() =>
            {
                // Passes whether the lock controller's locks contain a delivery, so the collection
                // page knows if there is something to collect.
                var page = pageBuilder.OpenDynamicCollection(_lockController.Locks.ContainsDelivery, DoorOpenMode.Collection);
                NavigationService.PushAsync(page);
            });
            
            CollectionCodeCommand = CommandFactory.Create(async () => await StartCollectionCodeFlow());
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Starts the scan before the image request, so both run at the same time.
            StartScanCommand.Execute(null);

            var showDynamicScanImages = _settingsService.GetBoolSetting(DisplayFieldCompanySticker);

            // Dynamic Scan Images 
            if (showDynamicScanImages)
            {
                // Runs without being awaited, so Init returns before the image arrives.
                // ScanHasCompleted checks Base64Image, so the sticker display mode is chosen only
                // if the image was set before the scan completed.
                Task.Run(async () =>
                {
                    var dynamicScanImage =
                        await _dynamicScanImageService.GetDynamicScanImage(Controller.FieldCompanyConfiguration.FieldCompanyId, false);

                    Base64Image = dynamicScanImage.Image;
                });
            }

            // Comes from the configuration service: true only when job-based settings are on and
            // the field company is in mixed mode.
            _collectionCodeButtonVisible = _collectionCodeConfigurationService
                .IsJobBasedSettingsOnAndMixedModeFieldCompany();
        }

        protected override void UpdateDoorFoundFlag()
        {
            // True only when the scan had no error and found no rented door and no delivery door.
            // For example, a clean scan with one delivery door gives false.
            NoDoorsDetected = !ErrorWhileScanning && !RentedDoorsFound && !DeliveryDoorFound;
        }

        protected override Task ScanHasCompleted()
        {
            // Bluetooth is checked first because no scan result means anything without it. Each
            // early return here skips SetPageHeaderDefaults.
            if (BluetoothIsNotAvailable)
            {
                DisplayMode = LockerSearchDisplayMode.BluetoothIsNotAvailable;
                return Task.CompletedTask;
            }
            
            if (ErrorWhileScanning)
            {
                DisplayMode = LockerSearchDisplayMode.NoDoorsDetected;
                PageHeaderTitle = Resources.Dynamic_NoDeliveriesFound;
                return Task.CompletedTask;
            }

            // Resets the header before the branches below, which may replace the title.
            SetPageHeaderDefaults();

            if (RentedDoorsFound || DeliveryDoorFound)
            {
                DisplayMode = LockerSearchDisplayMode.DoorsFound;
                Logger.LogDebug($"DisplayMode set to LockerSearchDisplayMode.DoorsFound");
            }
            else if (NoDoorsDetected)
            {
                PageHeaderTitle = Resources.Dynamic_NoDeliveriesFound;
                
                // The sticker variant is used only when a non-blank image was loaded by Init.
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

            return Task.CompletedTask;
        }
        
        private async Task StartCollectionCodeFlow()
        {
            var methodId = $"{ClassName}.[StartCollectionCodeFlow]";

            var shouldStartCollectionCode = false;

            //If this is the first time selecting collection code, we need to warn the user
            var hasCollectionCode = _userPreferenceService.GetHasCollectionCode();
            // The popup is shown only while the stored preference is false. Once it has been
            // stored as true, later runs skip the question.
            if (!hasCollectionCode)
            {
                shouldStartCollectionCode =
                    await _modalService.ShowPopupQuestionModal(
                        Resources.DynamicCollection_UseCollectionCodePopupTitle,
                        Resources.DynamicCollection_UseCollectionCodePopupMessage, 
                        Resources.Common_Continue, 
                        Resources.Common_Cancel);
            }

            // Continues either after a true popup answer or when the preference was already set.
            // Any other popup answer ends the method without any effect.
            if (shouldStartCollectionCode || hasCollectionCode)
            {
                // Stores the preference only after a fresh confirmation, so the popup is not shown
                // again next time.
                if (shouldStartCollectionCode) //Save the Preferences for next time
                {
                    _userPreferenceService.StoreHasCollectionCode(true);
                }
        
                Logger.LogDebug($"{methodId} CollectionCodeCommand executed");

                _analyticsAdapter.TrackStartJobBasedFromNoDeliveriesFoundPage();
                // Starts the OTA manager only after the analytics event has been recorded.
                _otaManager.Start();
            }
        }
    }
}
