/*
 * View model for the returns verification page. Init sets the locker bank title from a
 * found-locker result. The page offers four actions: verify the return after a confirmation
 * prompt, complete the return, go back, or show an info popup about other locker banks. All return
 * state changes go through the shared returns manager, which is also handed to the base class.
 */
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class VerifyReturnsPageViewModel : ReturnsViewModelBase
    {
        private readonly IDynamicReturnsManager _dynamicReturnsManager;

        public ICommand ContinueCommand { get; set; }
        public ICommand VerifyCommand { get; set; }
        public ICommand LockerBankInfoCommand { get; set; }

        /// <summary>
        /// Stays null until Init receives a SuitableLockerFoundResult.
        /// </summary>
        private string _lockerBankTitle;

        public string LockerBankTitle
        {
            get => _lockerBankTitle;
            set => SetProperty(ref _lockerBankTitle, value);
        }

        public VerifyReturnsPageViewModel(
            IDynamicReturnsManager dynamicReturnsManager,
            INavigationService navigationService)
            : base(dynamicReturnsManager)
        {
            PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
            _dynamicReturnsManager = dynamicReturnsManager;
            VerifyCommand = new AsyncCommand(VerifyReturn);
            ContinueCommand = CommandFactory.Create(ContinueReturn);
            // Cancel only pops the current page through the navigation service and does not tell
            // the manager anything.
            CancelCommand = new AsyncCommand(() => navigationService.PopAsync(false));
            // Shows the OtherLockerBank title and text in an alert with a single dismiss button;
            // it changes no state.
            LockerBankInfoCommand = CommandFactory.Create(() => Application.Current.MainPage.DisplayAlert(
                Resources.OtherLockerBank_InfoPopup_Title,
                Resources.OtherLockerBank_InfoPopup_Text,
                Resources.OtherLockerBank_InfoCancelButton_Text));
        }
        
        private async Task VerifyReturn()
        {
            // DisplayAlert returns true only when the user taps "Verify". Tapping "Cancel" leaves
            // the return unverified.
            if (await Application.Current.MainPage.DisplayAlert(
                    "",
                    Resources.DynamicReturns_VerifyReturnsPage_AlertMessage,
                    "Verify",
                    "Cancel"))
            {
                _dynamicReturnsManager.VerifyReturn();
            }
        }

        public override void Init(object initData)
        {
            // The base setup runs first, and the title is set afterwards.
            base.Init(initData);
            // Any other init data, including null, leaves LockerBankTitle unchanged. The resource
            // text is used as a format string, with SiteExternalId as its first argument.
            if (initData is SuitableLockerFoundResult suitableLockerFoundResult)
            {
                LockerBankTitle = string.Format(
                    Resources.ReturnsLockerOpenPage_Title,
                    suitableLockerFoundResult.SiteExternalId);
            }
        }

        /// <summary>
        /// Unlike verify, this step runs at once without a confirmation prompt.
        /// </summary>
        private void ContinueReturn()
        {
            // Completes the return; the manager still checks whether the door was left open.
            _dynamicReturnsManager.ReturnComplete(lockerConfirmedClosed: false);
        }
    }
}
