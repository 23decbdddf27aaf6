/*
 * Runs the page where a user scans return labels, reviews the scanned items and sends them on to a
 * locker. Every scan reaches ProcessScanResult, either from the camera through the main thread or
 * from a manual entry page through a delegate tracker. A successful read adds an item with the
 * first configured return condition to the returns instance, saves it, rebinds from the instance
 * service and rebuilds the list. Tapping an item opens its detail page, and OnAppearing rebinds
 * and refreshes so that edits made there show on return. Placing the items in a locker needs a
 * return site and valid item fields, and cancelling can clear the stored instance.
 */
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core.BarcodeScanning;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.ReturnConditioning;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    public class ReturnsPageViewModel : SecureViewModelBase
    {
        private readonly IInstanceService<ReturnItemsConditioningInstance> _returnsInstanceService;
        private readonly ICaptureBarcodeData2 _captureBarcodeData;
        /// <summary>
        /// Holds the callback the manual entry page reports to; ProcessScanResult sets it just
        /// before pushing that page.
        /// </summary>
        private readonly IDelegateTracker _delegateTracker;
        private readonly INotificationSoundProvider _notificationSoundProvider;
        private readonly IAppConfiguration _configuration;
        private readonly IPageBuilder _pageBuilder;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IReturnItemsConditioningValidatorService _returnItemsConditioningValidatorService;
        private readonly INavigationService _navigationService;
        private readonly IMainThreadService _mainThreadService;

        private ReturnItem _selectedReturnItem;
        public ReturnItem SelectedReturnItem
        {
            get => _selectedReturnItem;
            set => SetProperty(ref _selectedReturnItem, value);
        }

        private ReturnItemsConditioningInstance _returnsInstance;
        public ReturnItemsConditioningInstance ReturnsInstance
        {
            get => _returnsInstance;
            private set => SetProperty(ref _returnsInstance, value);
        }

        private string _returnSiteDisplayName;
        public string ReturnSiteDisplayName
        {
            get => _returnSiteDisplayName;
            set => SetProperty(ref _returnSiteDisplayName, value);
        }

        private string _scanButtonText;
        public string ScanButtonText
        {
            get => _scanButtonText;
            private set => SetProperty(ref _scanButtonText, value);
        }

        private bool _showPlaceInLockerButton;
        public bool ShowPlaceInLockerButton
        {
            get => _showPlaceInLockerButton;
            set => SetProperty(ref _showPlaceInLockerButton, value);
        }

        private bool _itemsHaveBeenScanned;
        public bool ItemsHaveBeenScanned
        {
            get => _itemsHaveBeenScanned;
            set => SetProperty(ref _itemsHaveBeenScanned, value);
        }

        private ICommand _scanReturnLabelsCommand;
        public ICommand ScanReturnLabelsCommand
        {
            get => _scanReturnLabelsCommand;
            set => SetProperty(ref _scanReturnLabelsCommand, value);
        }

        private ICommand _placeInLockerCommand;
        public ICommand PlaceInLockerCommand
        {
            get => _placeInLockerCommand;
            set => SetProperty(ref _placeInLockerCommand, value);
        }

        private ICommand _placeInLockerLaterCommand;
        public ICommand PlaceInLockerLaterCommand
        {
            get => _placeInLockerLaterCommand;
            set => SetProperty(ref _placeInLockerLaterCommand, value);
        }

        private ICommand _returnItemTappedCommand;
        public ICommand ReturnItemTappedCommand
        {
            get => _returnItemTappedCommand;
            set => SetProperty(ref _returnItemTappedCommand, value);
        }

        /// <summary>
        /// The disclosure chevron is shown only when the app runs on iOS.
        /// </summary>
        public bool ShowDisclosureIcon => Device.RuntimePlatform == "iOS";

        /// <summary>
        /// Created once in the constructor; UpdateUi replaces its contents, so the bound list keeps
        /// the same collection instance.
        /// </summary>
        public ObservableRangeCollection<ReturnItem> ReturnItemsSource { get; }

        public ReturnsPageViewModel(
            IInstanceService<ReturnItemsConditioningInstance> returnsInstanceService,
            ICaptureBarcodeData2 captureBarcodeData,
            IDelegateTracker delegateTracker,
            INotificationSoundProvider notificationSoundProvider,
            IAppConfiguration configuration,
            IPageBuilder pageBuilder,
            IAnalyticsAdapter analyticsAdapter,
            IReturnItemsConditioningValidatorService returnItemsConditioningValidatorService,
            INavigationService navigationService,
            IMainThreadService mainThreadService)
        {
            _returnsInstanceService = returnsInstanceService;
            _captureBarcodeData = captureBarcodeData;
            _delegateTracker = delegateTracker;
            _notificationSoundProvider = notificationSoundProvider;
            _configuration = configuration;
            _pageBuilder = pageBuilder;
            _analyticsAdapter = analyticsAdapter;
            _returnItemsConditioningValidatorService = returnItemsConditioningValidatorService;
            _navigationService = navigationService;
            _mainThreadService = mainThreadService;
            PageTitle = Resources.Common_VerifyReturns;
            ReturnItemsSource = new ObservableRangeCollection<ReturnItem>();
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            DoInitialBind();
            SetCommands();
        }

        private void DoInitialBind()
        {
            // Reloads from the instance service on every call, so changes saved by other pages are
            // picked up.
            ReturnsInstance = _returnsInstanceService.GetInstance();
            ItemsHaveBeenScanned = ReturnsInstance.ItemsHaveBeenScanned();
            // With no return site chosen, the label shows an empty string.
            ReturnSiteDisplayName = ReturnsInstance.ReturnSite == null
                ? string.Empty
                : ReturnsInstance.ReturnSite.Description;
        }

        private void SetCommands()
        {
            // ConfigureAwait(true) resumes on the captured context, so the scan starts from the
            // same context the command ran on.
            ScanReturnLabelsCommand = new Command(async () =>
            {
                if (await Controller.DoGetCameraPermissions().ConfigureAwait(true))
                {
                    await DoScanItemAsync();
                }
            });

            PlaceInLockerCommand = CommandFactory.Create(DoPlaceInLocker);
            PlaceInLockerLaterCommand = CommandFactory.Create(DoPlaceInLockerLater);
            CancelCommand = CommandFactory.Create(DoCancel);
            // The tapped item arrives as the command parameter.
            ReturnItemTappedCommand = CommandFactory.Create<ReturnItem>(ReturnItemTapped);
        }

        private ReturnItemState DefaultReturnState()
        {
            // The first configured condition is the default state for every newly scanned item;
            // First throws if no conditions are configured.
            var defaultCondition = Controller.FieldCompanyConfiguration.ReturnConditioning.ReturnConditions.First();
            return defaultCondition.ToReturnState();
        }

        private async void DoPlaceInLocker()
        {
            // The checks run in order and only the first failure is reported: a missing site shows
            // an alert, and invalid item fields show a popup.
            if (!ReturnsInstance.SiteSelected())
            {
                await ReturnSiteValidationFailed();
            }
            else if (ItemsHaveMissingMandatoryFields(out var errorMessage))
            {
                Controller.DisplayPopUpMessage(errorMessage);
            }
            else
            {
                var experiencePageInstance = Controller.SiteConfiguration.UserExperiencePages.ReturnsExperiencePage;
                // Marks the instance started and saves it before tracking analytics and
                // navigating.
                ReturnsInstance.ReturnsInstanceState = ReturnsInstanceState.STARTED;
                _returnsInstanceService.Save(ReturnsInstance);
                _analyticsAdapter.TrackReturnsInitialised(ReturnsInstance);
                DoNavigateFromLockerChosen(experiencePageInstance);
            }
        }

        /// <summary>
        /// Tells the user that the items cannot go into a locker until a return site is chosen.
        /// </summary>
        private async Task ReturnSiteValidationFailed()
        {
            Logger.LogDebug("ReturnSiteValidationFailed");
            await Application.Current.MainPage.DisplayAlert(Resources.Common_VerifyReturns,
                "Choose a return site before placing the items in a locker.",
                Resources.Common_OK);
        }

        /// <summary>
        /// Takes the user on to the experience the site gives returns once a locker is chosen.
        /// </summary>
        private void DoNavigateFromLockerChosen(ExperiencePage experiencePage)
        {
            Logger.LogDebug($"DoNavigateFromLockerChosen : {experiencePage}");

            switch (experiencePage)
            {
                // Only the drop-off experience starts a flow; any other configured page is logged
                // as an error and the user stays on this page.
                case ExperiencePage.DropOffMyReturn:
                    Controller.StartDynamicReturns();
                    break;
                default:
                    Logger.LogError($"No navigation for experience page {experiencePage}");
                    break;
            }
        }

        private bool ItemsHaveMissingMandatoryFields(out string errorMessage)
        {
            errorMessage = string.Empty;
            // Zero invalid results means nothing is reported and the locker flow may continue.
            var result = _returnItemsConditioningValidatorService.GetInvalidResults(_returnsInstance);
            if (result.Count == 0)
            {
                return false;
            }

            // Only the first invalid entry is described, even when several items fail.
            var firstEntry = result.First();

            var field = new System.Text.StringBuilder();
            // The delimiter is set only after the serial label is written, so it appears only when
            // both fields are invalid; with only the customer reference invalid, the field text is
            // just the customer reference label.
            var delimiter = string.Empty;

            if (firstEntry.Value.SerialNumberIsInvalid)
            {
                field.Append(Resources.ReturnItems_SerialNumberLabel);
                delimiter = Resources.ReturnItemsConditioningValidator_ErrorMessageDelimiter;
            }

            if (firstEntry.Value.CustomerRefIsInvalid)
            {
                field.Append(delimiter);
                field.Append(Resources.ReturnItems_CustRefLabel);
            }

            // The entry's key and the joined field labels fill the message template.
            errorMessage = string.Format(Resources.ReturnItemsConditioningValidator_ErrorMessage,
                firstEntry.Key, field);
            return true;
        }

        private async void DoCancel()
        {
            // The confirmation is shown only when items have been scanned; otherwise the page
            // closes straight away and the stored instance is left as it is.
            if (ReturnsInstance.ItemsHaveBeenScanned())
            {
                // Do you want to cancel?
                var cancelReturns = await Application.Current.MainPage.DisplayAlert(Resources.ReturnItems_CancelHeader,
                    Resources.ReturnItems_CancelPrompt,
                    Resources.Common_OK,
                    Resources.Common_Cancel);

                if (cancelReturns)
                {
                    // Confirming clears the stored instance as well as the local reference before
                    // the page is left.
                    _returnsInstanceService.Clear();
                    _analyticsAdapter.TrackVerifyReturnCancelled();
                    ReturnsInstance = null;
                }
                else
                {
                    // Declining keeps the user on the page with everything intact.
                    return;
                }
            }

            if (_navigationService.CurrentPageHasModals())
            {
                // Any modal is popped before the return to the root page.
                await _navigationService.PopModalAsync(true);
            }

            await _navigationService.PopToRootAsync(true);
        }

        public async Task DoScanItemAsync()
        {
            // Capture keeps running across scans; each result is passed to the main thread because
            // it updates bound properties, and it is flagged as coming from the scanner so that
            // feedback goes to the scanner view.
            await _captureBarcodeData.ContinuallyCapture1DBarcodes(dataCaptured =>
            {
                _mainThreadService.RunOnMainThread(() =>
                {
                    ProcessScanResult(dataCaptured, true);
                });
            }, Resources.LabelScanning_Prompt);
        }

        public void ProcessScanResult(
            BarcodeCaptureInstance attempt,
            bool dataCapturedViaScanner = false)
        {
            Logger.LogDebug("ProcessScanResult");
            Logger.LogDebug($"BarcodeScanAttemptResult was : {attempt.Result}");
            Logger.LogDebug("Scanned output : " + attempt.ParsedOutput);
            Logger.LogDebug($"dataCapturedViaScanner : {dataCapturedViaScanner}");

            // A cancelled scan changes nothing and gives no feedback.
            if (attempt.Result == BarcodeScanAttemptResult.Cancelled)
            {
                return;
            }

            // CouldNotScan means nothing could be read. The manual entry page is pushed, with its result
            // routed back here, and is not awaited.
            if (attempt.Result == BarcodeScanAttemptResult.CouldNotScan)
            {
                Logger.LogDebug("User could not scan barcode - displaying manual capture page");
                // The manual entry result comes back without the scanner flag, so its outcome is
                // shown in a popup instead of on the scanner.
                _delegateTracker.ProcessBarcodeCapture = s => { ProcessScanResult(s); };
                _navigationService.PushAsync(_pageBuilder.CaptureTrackingNumber());
                return;
            }

            // SaveTrackingNumber can mark the attempt as failed for a duplicate or an error, so
            // HasSucceeded is checked again below instead of reusing this result.
            if (attempt.HasSucceeded())
            {
                SaveTrackingNumber(attempt);
            }

            if (attempt.HasSucceeded())
            {
                _notificationSoundProvider.PlayScanCompleted();

                if (dataCapturedViaScanner)
                {
                    // Only the scanner view gets direct success feedback; a manual entry just sees
                    // the list refresh.
                    _captureBarcodeData.ScanSuccess();
                }

                // Saves first, then reloads from the service and rebuilds the list and button
                // state.
                _returnsInstanceService.Save(ReturnsInstance);
                DoInitialBind();
                UpdateUi();
            }
            else
            {
                _notificationSoundProvider.PlayErrorEncountered();

                // Scanner failures are reported on the scanner so that continuous capture can go
                // on; manual entries get a popup.
                if (dataCapturedViaScanner)
                {
                    _captureBarcodeData.ScanUnsuccessful(attempt.Message);
                }
                else
                {
                    Controller.DisplayPopUpMessage(attempt.Message);
                }
            }
        }

        private void SaveTrackingNumber(BarcodeCaptureInstance barcodeCaptureInstance)
        {
            try
            {
                // Exceptions are turned into a failed attempt instead of propagating, so
                // ProcessScanResult reports them like any other failure.
                ReturnsInstance.AddItem(barcodeCaptureInstance.ParsedOutput, DefaultReturnState());
                Logger.LogDebug("Return Item added OK");
            }
            catch (ItemAlreadyScannedException)
            {
                // A tracking number already in the instance is refused with a duplicate message.
                barcodeCaptureInstance.Fail(Resources.ReturnItems_DuplicateTrackingNumberScan);
            }
            catch (Exception e)
            {
                // Any other error is logged and shown to the user as a general processing error.
                Logger.LogError(e.Message);
                barcodeCaptureInstance.Fail(Resources.Common_ProcessingError);
            }
        }

        public void DoPlaceInLockerLater()
        {
            // Returns to the root without animation and leaves the returns instance stored, unlike
            // a confirmed cancel.
            _navigationService.PopToRootAsync(false);
        }

        private void UpdateUi()
        {
            // Copies the items into a new list and swaps them into the bound collection in a
            // single ReplaceRange call.
            var items = new List<ReturnItem>();
            foreach (var item in ReturnsInstance.Items)
            {
                items.Add(item);
            }

            ReturnItemsSource.ReplaceRange(items);

            ItemsHaveBeenScanned = ReturnsInstance.ItemsHaveBeenScanned();

            // The locker button needs both scanned items and a chosen site, the same conditions
            // DoPlaceInLocker checks before it proceeds.
            ShowPlaceInLockerButton = ReturnsInstance.ItemsHaveBeenScanned() && ReturnsInstance.SiteSelected();

            // The scan button label changes once items have been scanned.
            ScanButtonText = ReturnsInstance.ItemsHaveBeenScanned()
                ? Resources.ReturnItems_InProgressScanButtonText
                : Resources.ReturnItems_InitialScanButtonText;
        }

        private void ReturnItemTapped(ReturnItem tappedItem)
        {
            // A null parameter is ignored and opens nothing.
            if(tappedItem == null)
            {
                return;
            }
            Logger.LogInfo("          selectedItem :  " + tappedItem.TrackingNumber);
            // The detail page edits and saves this item through the instance service; OnAppearing
            // shows those changes when the user comes back.
            _navigationService.PushAsync(_pageBuilder.ReturnItemDetails(tappedItem));
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Rebinding on every appearance picks up edits and deletions made on the detail page,
            // and UpdateUi then redraws the list.
            DoInitialBind();
            UpdateUi();
        }
    }
}
