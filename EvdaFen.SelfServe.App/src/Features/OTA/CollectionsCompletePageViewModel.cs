/*
 * Backs the OTA page shown when collections are complete. The constructor builds a command that
 * opens the flyout menu. Init, after base.Init, adds ReopenCommand, which calls
 * OtaManager.StartReopeningPreviousLockers, and DoneCommand, which calls
 * OtaManager.CollectionsCompleteDone. Both calls sit inside lambdas, so OtaManager is read when
 * the command runs rather than when Init creates it.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Services;
using MvvmHelpers;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class CollectionsCompletePageViewModel : OtaViewModelBase
    {
        private ICommand _flyoutMenuCommand;
        public ICommand FlyoutMenuCommand
        {
            get => _flyoutMenuCommand;
            private set => SetProperty(ref _flyoutMenuCommand, value);
        }

        private ICommand _doneCommand;
        private ICommand _reopenCommand;
        private INavigationService _navigationService;

        public ICommand DoneCommand
        {
            get => _doneCommand;
            // Unlike FlyoutMenuCommand, this setter is public, so code outside the class can
            // replace the command, and SetProperty still handles the assignment.
            set => SetProperty(ref _doneCommand, value);
        }

        public ICommand ReopenCommand
        {
            get => _reopenCommand;
            set => SetProperty(ref _reopenCommand, value);
        }

        public CollectionsCompletePageViewModel(
            INavigationService navigationService
            )
        {
            _navigationService = navigationService;
            FlyoutMenuCommand = CommandFactory.Create(() =>
            {
                _navigationService.ToggleFlyoutState(true);
            });
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            ReopenCommand = CommandFactory.Create(() => OtaManager.StartReopeningPreviousLockers()); 
            DoneCommand = CommandFactory.Create(() => {
                OtaManager.CollectionsCompleteDone();
            }); 
        }
    }
}
