/*
 * View model for a modal shown while a locker door is open during a collection or a return. Its
 * display mode comes from DoorMode and the returns-enhancements toggle. While the modal is visible
 * it listens for a "DoorClosed" message from DynamicDoorService. Until that message arrives,
 * Continue and Verify switch the page to a "door still open" state instead of leaving.
 * ForceContinue closes the modal whatever the door state. Each way out leaves Result set to Ok,
 * ConfirmedClosed or ProceedToVerify.
 */
using System;
using System.CodeDom.Compiler;
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.DynamicCollections
{
    public partial class DoorOpenModal : ExtendedContentPage<DoorOpenModalViewModel> { }

    public class DoorOpenModalViewModel : SecureViewModelBase
    {
        private static string ClassName => "[DoorOpenModalViewModel]";

        private readonly IPageBuilder _pageBuilder;
        private readonly IMessagingCenter _messagingCenter;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Set when Verify is pressed while the door is still open. Any later ClosePage then goes
        /// to the verification pages instead of only popping the modal.
        /// </summary>
        private bool _forceCloseFromVerify;
        /// <summary>
        /// Starts true in the constructor. Only the DoorClosed subscription sets it false.
        /// </summary>
        private bool _doorOpen;
        private DoorOpenMode _doorMode;
        private ICommand _lockerBankInfoCommand;
        private ICommand _continueCommand;
        private ICommand _forceContinueCommand;
        private ICommand _verifyCommand;
        private ICommand _showVerifyCommand;
        private DoorOpenModalDisplayMode _displayMode;
        private string _pageHeaderText;
        private PageHeaderControl.Icons _pageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
        private string _doorOpenModalTitle;
        private string _doorOpenModalTitleEnhanced;
        private bool _fieldCompanyCollectionEnabled;
        private bool _fieldCompanyReturnConditioningEnabled;
        private string _additionalText;

        public DoorOpenModalResult Result { get; set; }

        /// <summary>
        /// The mode is stored directly, and the display mode derived from it is set through
        /// SetProperty. Collection shows DoorOpenForCollections. Return with enhancements on shows
        /// DoorOpenForReturnsEnhanced. Every other case, including Return with enhancements off,
        /// shows DoorOpenForReturns.
        /// </summary>
        public DoorOpenMode DoorMode
        {
            get => _doorMode;
            set
            {
                _doorMode = value;

                if (_doorMode == DoorOpenMode.Collection)
                    DisplayMode = DoorOpenModalDisplayMode.DoorOpenForCollections;
                else if (_doorMode == DoorOpenMode.Return && App.ReturnsToggles.ReturnsEnhancementsOn)
                    DisplayMode = DoorOpenModalDisplayMode.DoorOpenForReturnsEnhanced;
                else
                    DisplayMode = DoorOpenModalDisplayMode.DoorOpenForReturns;
            }
        }


        public ICommand LockerBankInfoCommand
        {
            get => _lockerBankInfoCommand;
            set => SetProperty(ref _lockerBankInfoCommand, value);
        }

        public ICommand ContinueCommand
        {
            get => _continueCommand;
            set => SetProperty(ref _continueCommand, value);
        }

        public ICommand ForceContinueCommand
        {
            get => _forceContinueCommand;
            set => SetProperty(ref _forceContinueCommand, value);
        }

        public ICommand VerifyCommand
        {
            get => _verifyCommand;
            set => SetProperty(ref _verifyCommand, value);
        }

        public ICommand ShowVerifyCommand
        {
            get => _showVerifyCommand;
            set => SetProperty(ref _showVerifyCommand, value);
        }
                
        public DoorOpenModalDisplayMode DisplayMode
        {
            get => _displayMode;
            set => SetProperty(ref _displayMode, value);
        }

        public string PageHeaderText
        {
            get => _pageHeaderText;
            set => SetProperty(ref _pageHeaderText, value);
        }

        public string DoorOpenModalTitle
        {
            get => _doorOpenModalTitle;
            set => SetProperty(ref _doorOpenModalTitle, value);
        }

        public string DoorOpenModalTitleEnhanced
        {
            get => _doorOpenModalTitleEnhanced;
            set => SetProperty(ref _doorOpenModalTitleEnhanced, value);
        }

        public PageHeaderControl.Icons PageHeaderIcon
        {
            get => _pageHeaderIcon;
            set => SetProperty(ref _pageHeaderIcon, value);
        }
        public bool FieldCompanyCollectionEnabled
        {
            get => _fieldCompanyCollectionEnabled;
            set => SetProperty(ref _fieldCompanyCollectionEnabled, value);
        }

        public bool FieldCompanyReturnConditioningEnabled
        {
            get => _fieldCompanyReturnConditioningEnabled;
            set => SetProperty(ref _fieldCompanyReturnConditioningEnabled, value);
        }

        public string AdditionalText
        {
            get => _additionalText;
            set => SetProperty(ref _additionalText, value);
        }

        public DoorOpenModalViewModel(
            IPageBuilder pageBuilder,
            Common.Services.IApplicationController applicationController,
            IMessagingCenter messagingCenter,
            INavigationService navigationService)
        {
            _pageBuilder = pageBuilder;
            _messagingCenter = messagingCenter;
            _navigationService = navigationService;

            _doorOpen = true;
            // Both company settings are read once, at construction. Later configuration changes do
            // not reach an existing instance.
            FieldCompanyCollectionEnabled = applicationController.FieldCompanyConfiguration.Collection.Enabled;
            FieldCompanyReturnConditioningEnabled = applicationController.FieldCompanyConfiguration.ReturnConditioning
                .Enabled;
            // Switches the modal to its verify view in place, without navigating. Any mode other
            // than Collection gets the returns verify view.
            ShowVerifyCommand = new Command(() =>
            {
                if (DoorMode == DoorOpenMode.Collection)
                {
                    DisplayMode = DoorOpenModalDisplayMode.VerifyCollections;
                    PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
                    PageHeaderText = Resources.Dynamic_VerifyCollectedItems;
                }
                else
                {
                    DisplayMode = DoorOpenModalDisplayMode.VerifyReturns;
                    PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
                    PageHeaderText = Resources.Dynamic_VerifyReturnItems;
                }
            });

            // Continue closes only after the door is reported closed. ForceContinue skips that
            // check and records ConfirmedClosed.
            ContinueCommand = new Command(async () => { await RequestClosePage(); });
            ForceContinueCommand = new Command(async () => { await ClosePage(true); });
            // Result is set before the door check. Example: Verify is pressed while the door is
            // open, so the still-open view shows and the flag is set. When the door closes,
            // Continue calls ClosePage(false), which sees the flag, goes to verification and
            // returns early. Result therefore stays ProceedToVerify instead of becoming Ok.
            VerifyCommand = new Command(async () =>
            {
                Result = DoorOpenModalResult.ProceedToVerify;
                if (_doorOpen)
                {
                    DisplayDoorStillOpen();
                    _forceCloseFromVerify = true;
                }
                else
                    await NavigateToVerify();
            });

            // The alert is not awaited, so the command returns before the popup is dismissed.
            LockerBankInfoCommand = CommandFactory.Create(() =>
            {
                Application.Current.MainPage.DisplayAlert(Resources.OtherLockerBank_InfoPopup_Title,
                    Resources.OtherLockerBank_InfoPopup_Text,
                    Resources.OtherLockerBank_InfoCancelButton_Text);
            });
        }

        /// <summary>
        /// Each appearance resets the header to the Ok icon with the locker-open text and
        /// re-derives the display mode as the DoorMode setter does. Enhanced returns then replace
        /// the header text with AdditionalText.
        /// </summary>
        public override void OnAppearing()
        {
            string methodId = ClassName + ".[OnAppearing]";
            PageHeaderIcon = PageHeaderControl.Icons.Ok;
            PageHeaderText = Resources.Dynamic_LockerOpen;
            if (DoorMode == DoorOpenMode.Collection)
                DisplayMode = DoorOpenModalDisplayMode.DoorOpenForCollections;
            else if (DoorMode == DoorOpenMode.Return && App.ReturnsToggles.ReturnsEnhancementsOn)
            {
                DisplayMode = DoorOpenModalDisplayMode.DoorOpenForReturnsEnhanced;
                PageHeaderText = AdditionalText;
            }
            else
                DisplayMode = DoorOpenModalDisplayMode.DoorOpenForReturns;

            // The subscription is keyed to this instance and the message name. OnDisappearing
            // removes it. The handler only clears _doorOpen and does not change the display, so
            // the user must press a button again to leave.
            _messagingCenter.Subscribe<DynamicDoorService>(this, "DoorClosed", message =>
            {
                Logger.LogDebug(
                    $"{methodId} Subscription for [DynamicDoorService] invoked for message id NO GUID IN THIS MESSAGE YET.");

                _doorOpen = false;
            });
        }

        public override void OnDisappearing()
        {
            string debugMessage =
                ClassName + ".[OnDisappearing] Unsubscribing from DynamicDoorService message";
            Logger.LogDebug(debugMessage);

            _messagingCenter.Unsubscribe<DynamicDoorService>(this, "DoorClosed");
        }

        /// <summary>
        /// Pops the modal first, then replaces the root page with a new main page, then pushes the
        /// collection verify page or, for any other mode, the returns page onto that navigation.
        /// </summary>
        private async Task NavigateToVerify()
        {
            await _navigationService.PopModalAsync(true);
            Application.Current.MainPage = _pageBuilder.Main();
            if (DoorMode == DoorOpenMode.Collection)
                await _navigationService.PushAsync(_pageBuilder.VerifyCollections());
            else
                await _navigationService.PushAsync(_pageBuilder.Returns());
        }
        
        /// <summary>
        /// If the door is still open the modal stays up and switches to its still-open view. Result
        /// is left unchanged.
        /// </summary>
        private async Task RequestClosePage()
        {
            if (!_doorOpen)
                await ClosePage(false);
            else
                DisplayDoorStillOpen();
        }

        /// <summary>
        /// Any mode other than Collection uses the returns variant. The header text goes back to
        /// the locker-open text with an error icon.
        /// </summary>
        private void DisplayDoorStillOpen()
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;

            if (DoorMode == DoorOpenMode.Collection)
                DisplayMode = DoorOpenModalDisplayMode.DoorStillOpenForCollections;
            else
                DisplayMode = DoorOpenModalDisplayMode.DoorStillOpenForReturns;

            PageHeaderText = Resources.Dynamic_LockerOpen;
        }

        private async Task ClosePage(bool forcedClose)
        {
            string debugMessage = ClassName + ".[ClosePage] Unsubscribing from DynamicDoorOpeningPageViewModel message";
            Logger.LogDebug(debugMessage);

            _messagingCenter.Unsubscribe<DynamicDoorOpeningPageViewModel>(this, "DoorClosed");

            // The verify flag takes priority over forcedClose. Returning early leaves Result as
            // ProceedToVerify, as Verify set it.
            if (_forceCloseFromVerify)
            {
                await NavigateToVerify();
                return;
            }

            if (forcedClose)
                Result = DoorOpenModalResult.ConfirmedClosed;
            else
                Result = DoorOpenModalResult.Ok;

            // Result is assigned before the modal is popped.
            await _navigationService.PopModalAsync(true);
        }

        /// <summary>
        /// Ok follows a normal close after the door shut. ConfirmedClosed follows ForceContinue.
        /// ProceedToVerify follows Verify.
        /// </summary>
        public enum DoorOpenModalResult
        {
            Ok,
            ProceedToVerify,
            ConfirmedClosed,
        }
    }
}
