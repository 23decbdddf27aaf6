/*
 * View model for the page shown once a locker door has been opened for a return, titled with the
 * site id and door number of the chosen locker. Continue reports the return as complete, Not
 * suitable asks the manager for a reason, and cancel calls CancelOpenedLocker on the manager. The
 * info button shows the same one-button locker bank alert as the other returns pages, with no
 * analytics call.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class ReturnsLockerOpenPageViewModel : SecureViewModelBase
    {

        private string _lockerBankTitle;
        private string _doorTitle;

        public ICommand ContinueCommand { get; set; }
        public ICommand NotSuitableCommand { get; set; }
        public ICommand LockerBankInfoCommand { get; set; }

        private readonly IDynamicReturnsManager _dynamicReturnsManager;

        public string LockerBankTitle
        {
            get => _lockerBankTitle;
            set => SetProperty(ref _lockerBankTitle, value);
        }

        public string DoorTitle
        {
            get => _doorTitle;
            set => SetProperty(ref _doorTitle, value);
        }

        public ReturnsLockerOpenPageViewModel(IDynamicReturnsManager dynamicReturnsManager)
        {
            _dynamicReturnsManager = dynamicReturnsManager;
            PageTitle = Resources.DropOffMyReturn_Title;
            ContinueCommand = CommandFactory.Create(ContinueReturn);
            NotSuitableCommand = CommandFactory.Create(_dynamicReturnsManager.RequestLockerNotSuitableReason);
            LockerBankInfoCommand = CommandFactory.Create(() => Application.Current.MainPage.DisplayAlert(
                        Resources.OtherLockerBank_InfoPopup_Title,
                        Resources.OtherLockerBank_InfoPopup_Text,
                        Resources.OtherLockerBank_InfoCancelButton_Text));
            CancelCommand = CommandFactory.Create(_dynamicReturnsManager.CancelOpenedLocker);
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Titles are set only when initData is a SuitableLockerFoundResult. Any other payload
            // leaves both titles at their previous values, which are null on a fresh instance.
            if (initData is SuitableLockerFoundResult suitableLockerFound)
            {
                // Each value is placed into a format string from Resources, so the resource text
                // decides where the site id and door number appear.
                LockerBankTitle = string.Format(Resources.ReturnsLockerOpenPage_Title, suitableLockerFound.SiteExternalId);
                DoorTitle = string.Format(Resources.ReturnsLockerOpenPage_DoorTitle, suitableLockerFound.DoorNumber);
            }
        }

        private void ContinueReturn()
        {
            // Completion is left to the manager, with the flag passed as false.
            _dynamicReturnsManager.ReturnComplete(false);
        }
    }
}
