/*
 * Backs the OTA error page, which shows an error header and offers to cancel the OTA flow, start
 * opening lockers again, or open the flyout menu. The inherited cancel command and the
 * search-again command are created in Init and call the OtaManager. The flyout command is built in
 * the constructor and needs only the injected navigation service.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class ErrorPageViewModel : OtaViewModelBase
    {
        private ICommand _flyoutMenuCommand;
        public ICommand FlyoutMenuCommand
        {
            get => _flyoutMenuCommand;
            private set => SetProperty(ref _flyoutMenuCommand, value);
        }

        private ICommand _searchAgainCommand;
        public ICommand SearchAgainCommand
        {
            get => _searchAgainCommand;
            set => _searchAgainCommand = value;
        }

        public ErrorPageViewModel(INavigationService navigationService)
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.Common_Error;

            FlyoutMenuCommand = CommandFactory.Create(() =>
            {
                navigationService.ToggleFlyoutState(true);
            });
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            CancelCommand = CommandFactory.Create(() =>
            {
                OtaManager.CancelOta();
            });

            SearchAgainCommand = CommandFactory.Create(() =>
            {
                // Returns the manager's result to the command factory rather than discarding it.
                return OtaManager.StartOpeningLockers();
            });
        }
    }
}
