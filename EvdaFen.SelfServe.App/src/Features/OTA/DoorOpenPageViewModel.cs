/*
 * Backs the page shown after a locker door has been opened. It exposes the door number and site
 * identifier from the OTA manager's last open result, plus commands to continue, reopen the same
 * locker, show an info popup about the locker bank, or open the flyout menu. The constructor wires
 * the two commands that need only the navigation service or the app's main page. Init fills the
 * door details and binds continue and reopen to the OTA manager, so those two commands are null
 * until Init has run.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class DoorOpenPageViewModel : OtaViewModelBase
    {
        private ICommand _continueCommand;
        public ICommand ContinueCommand
        {
            get => _continueCommand;
            set => SetProperty(ref _continueCommand, value);
        }

        private ICommand _reopenCommand;
        public ICommand ReopenCommand
        {
            get => _reopenCommand;
            set => SetProperty(ref _reopenCommand, value);
        }

        private string _doorNumber;
        public string DoorNumber
        {
            get => _doorNumber;
            set => SetProperty(ref _doorNumber, value);
        }

        private ICommand _lockerBankInfoCommand;
        public ICommand LockerBankInfoCommand
        {
            get { return _lockerBankInfoCommand; }
            set
            {
                SetProperty(ref _lockerBankInfoCommand, value);
            }
        }
        private string _lockerBank;
        public string LockerBank
        {
            get => _lockerBank;
            set => SetProperty(ref _lockerBank, value);
        }

        private ICommand _flyoutMenuCommand;
        public ICommand FlyoutMenuCommand
        {
            get => _flyoutMenuCommand;
            private set => SetProperty(ref _flyoutMenuCommand, value);

        }

        public DoorOpenPageViewModel(INavigationService navigationService)
        {
            // Shows a one-button alert on the current main page, with resource strings for the
            // title, the text and the cancel label.
            LockerBankInfoCommand = CommandFactory.Create(() 
                => Application.Current.MainPage.DisplayAlert(Resources.OtherLockerBank_InfoPopup_Title, Resources.OtherLockerBank_InfoPopup_Text, Resources.OtherLockerBank_InfoCancelButton_Text));

            FlyoutMenuCommand = CommandFactory.Create(() =>
            {
                navigationService.ToggleFlyoutState(true);
            });
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Reads the manager's last open result, so one must exist when Init runs; the numeric
            // door number is turned into text for binding.
            DoorNumber = OtaManager.LastOpenResult.DoorNumber.ToString();
            LockerBank = OtaManager.LastOpenResult.SiteExternalId;
            ContinueCommand = CommandFactory.Create(OtaManager.DoorClosedContinue);
            ReopenCommand = CommandFactory.Create(OtaManager.StartReopeningLastLockerOnly);
        }
    }
}
