/*
 * Backs the OTA page for when Bluetooth is not available. The constructor sets the header text and
 * a command that opens the flyout menu. Init, after base.Init, points the inherited CancelCommand
 * at OtaManager.StartAgain and ContinueCommand at OtaManager.StartOpeningLockers.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Services;
using Xamarin.CommunityToolkit.ObjectModel;


namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class BluetoothIsNotAvailablePageViewModel : OtaViewModelBase
    {
        private static string ClassName => "[BluetoothIsNotAvailablePageViewModel]";

        private ICommand _flyoutMenuCommand;
        public ICommand FlyoutMenuCommand
        {
            get => _flyoutMenuCommand;
            // The setter is private, so only this class assigns the command, and it goes through
            // SetProperty so views bound before Init see the new value.
            private set => SetProperty(ref _flyoutMenuCommand, value);
        }

        private ICommand _continueCommand;
        private readonly INavigationService _navigationService;

        public ICommand ContinueCommand
        {
            get => _continueCommand;
            private set => SetProperty(ref _continueCommand, value);
        }
        public BluetoothIsNotAvailablePageViewModel(
            INavigationService navigationService
            )
        {
            _navigationService = navigationService;
            PageHeaderText = Resources.DynamicReturns_BluetoothIsNotAvailable;
            FlyoutMenuCommand = CommandFactory.Create(() => 
            {
                _navigationService.ToggleFlyoutState(true);
            });

        }


        public override void Init(object initData)
        {
            base.Init(initData);
            // These are built after base.Init so that any setup the base does is in place before
            // OtaManager's methods are bound to the commands.
            CancelCommand = CommandFactory.Create(OtaManager.StartAgain); 
            ContinueCommand = CommandFactory.Create(OtaManager.StartOpeningLockers); 
        }
    }
}
