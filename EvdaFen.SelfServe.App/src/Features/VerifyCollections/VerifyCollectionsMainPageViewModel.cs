/*
 * Builds a collection's list of tracking numbers by scanning barcodes, saving every change to the
 * stored collection instance. The constructor loads that instance and copies its tracking numbers
 * into TrackingNumbers. From then on, scans and removals update both that list and the instance,
 * save the instance, and refresh the two flags the page binds to. Scanner results arrive through a
 * callback that runs on the main thread. When a barcode can't be read, a manual entry page is
 * pushed and its result is routed back through the delegate tracker. Submit and cancel pass
 * control to the app controller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core.BarcodeScanning;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.Collection;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.VerifyCollections
{
    public class VerifyCollectionsMainPageViewModel : SecureViewModelBase
    {
        private readonly ICaptureBarcodeData2 _captureBarcodeData;
        private readonly IDelegateTracker _delegateTracker;
        private readonly INotificationSoundProvider _notificationSoundProvider;
        private readonly IInstanceService<CollectionInstance> _collectionService;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IPageBuilder _pageBuilder;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly INavigationService _navigationService;
        private readonly IMainThreadService _mainThreadService;

        public ICommand ScanItemsCommand { get; set; }
        public ICommand SubmitCommand { get; set; }
        public ICommand CollectionItemSelectedCommand { get; set; }
        
        private CollectionInstance _collectionInstance;

        public ObservableCollection<string> TrackingNumbers { get; set; }
        
        private bool _itemsHaveBeenScanned = false;
        public bool ItemsHaveBeenScanned
        {
            get { return _itemsHaveBeenScanned; }
            set { SetProperty(ref _itemsHaveBeenScanned, value); }
        }

        private bool _itemListEmpty = false;
        public bool ItemListEmpty
        {
            get { return _itemListEmpty; }
            set { SetProperty(ref _itemListEmpty, value); }
        }

        private string _selectedTrackingNumber;
        public string SelectedTrackingNumber
        {
            get { return _selectedTrackingNumber; }
            set { SetProperty(ref _selectedTrackingNumber, value); }
        }


        public VerifyCollectionsMainPageViewModel(
            ICaptureBarcodeData2 captureBarcodeData,
            IDelegateTracker delegateTracker,
            INotificationSoundProvider notificationSoundProvider,
            IInstanceService<CollectionInstance> collectionService,
            IAppConfiguration appConfiguration,
            IPageBuilder pageBuilder,
            IAnalyticsAdapter analyticsAdapter,
            INavigationService navigationService,
            IMainThreadService mainThreadService)
        {
            _captureBarcodeData = captureBarcodeData;
            _delegateTracker = delegateTracker;
            _notificationSoundProvider = notificationSoundProvider;
            _collectionService = collectionService;
            _appConfiguration = appConfiguration;
            _pageBuilder = pageBuilder;
            _analyticsAdapter = analyticsAdapter;
            _navigationService = navigationService;
            _mainThreadService = mainThreadService;

            // The collection created here is replaced by LoadInstanceAndDisplay at the end of the
            // constructor.
            TrackingNumbers = new ObservableCollection<string>();

            // Scanning starts only once camera permission is granted; if it is refused, the
            // command does nothing.
            ScanItemsCommand = new Command(async () =>
            {
                if (await App.Controller.DoGetCameraPermissions())
                {
                    ScanItems();
                }
            });

            // Clears only the list held in memory; the saved collection instance is left
            // unchanged.
            CancelCommand = CommandFactory.Create(() =>
            {
                TrackingNumbers.Clear();
                Controller.ShowHomePage();
            });

            SubmitCommand = CommandFactory.Create(DoSubmit);

            CollectionItemSelectedCommand = CommandFactory.Create<string>(RemoveTrackingNumber);
            // Runs last, so the page opens showing the tracking numbers already saved on the
            // stored instance rather than an empty list.
            LoadInstanceAndDisplay();
        }

        async void DoSubmit()
        {
            await Controller.RouteBasedOnState();
        }

        private void LoadInstanceAndDisplay()
        {
            _collectionInstance = _collectionService.GetInstance();
            TrackingNumbers = new ObservableCollection<string>(_collectionInstance.TrackingNumbers);
        }

        /// <summary>
        /// Ignores values not in the list. Otherwise it removes the first match from the list and
        /// from the instance, and saves so the store matches what is shown.
        /// </summary>
        public void RemoveTrackingNumber(string trackingNumber)
        {
            if (!TrackingNumbers.Contains(trackingNumber)) return;

            TrackingNumbers.Remove(trackingNumber);
            _collectionInstance.RemoveTrackingNumber(trackingNumber);
            _collectionService.Save(_collectionInstance);
            SetUpUi();
        }

        public async Task<bool> ScanItems()
        {
            // Each captured result is passed to ProcessScanResult with dataCapturedViaScanner set
            // to true, so success and error feedback goes to the scanner rather than to a popup.
            await _captureBarcodeData.ContinuallyCapture1DBarcodes(d => { _mainThreadService.RunOnMainThread(() => ProcessScanResult(d, true)); },
                Resources.LabelScanning_Prompt);

            return true;
        }

        /// <summary>
        /// Checks run in a fixed order: cancelled, unreadable, duplicate, failed, and only then the
        /// number is added. A number is saved only if it passes every earlier check.
        /// </summary>
        public void ProcessScanResult(BarcodeCaptureInstance barcodeCaptureInstance, bool dataCapturedViaScanner = false)
        {
            if (barcodeCaptureInstance.Result == BarcodeScanAttemptResult.Cancelled) return;

            if (barcodeCaptureInstance.CouldNotScan())
            {
                // The manual entry page reports back through this delegate, which calls this
                // method with the flag left false. Errors on that path therefore appear as a popup
                // message.
                _delegateTracker.ProcessBarcodeCapture = pL => ProcessScanResult(pL);

                _navigationService.PushAsync(_pageBuilder.CaptureTrackingNumber());
                return;
            }

            // If "A1" is already listed and is scanned again, the capture is failed with the
            // duplicate message, so it takes the failure path below and nothing is added.
            if (TrackingNumbers.Contains(barcodeCaptureInstance.ParsedOutput))
            {
                barcodeCaptureInstance.Fail(Resources.ReturnItems_DuplicateTrackingNumberScan);
            }

            if (barcodeCaptureInstance.HasFailed())
            {
                _notificationSoundProvider.PlayErrorEncountered();
                if (dataCapturedViaScanner)
                    _captureBarcodeData.ScanUnsuccessful(barcodeCaptureInstance.Message);
                else
                    Controller.DisplayPopUpMessage(barcodeCaptureInstance.Message);

                return;
            }

            if (dataCapturedViaScanner)
                _captureBarcodeData.ScanSuccess();

            // The number is added to the list and to the instance, and then saved, so the page and
            // the stored collection stay in step.
            TrackingNumbers.Add(barcodeCaptureInstance.ParsedOutput);
            _collectionInstance.AddTrackingNumber(barcodeCaptureInstance.ParsedOutput);
            _collectionService.Save(_collectionInstance);

            _notificationSoundProvider.PlayScanCompleted();
            SetUpUi();
        }

        /// <summary>
        /// The two flags are always opposites. For example, removing the last number leaves
        /// ItemsHaveBeenScanned false and ItemListEmpty true.
        /// </summary>
        void SetUpUi()
        {
            ItemsHaveBeenScanned = TrackingNumbers.Any();
            ItemListEmpty = !ItemsHaveBeenScanned;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Both flags start false whatever list was loaded, so they are recomputed each time
            // the page appears.
            SetUpUi();
        }
    }
}
