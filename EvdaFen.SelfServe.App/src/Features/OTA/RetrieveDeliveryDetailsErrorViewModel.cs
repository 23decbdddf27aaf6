using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    /// <summary>
    /// Error screen shown when delivery details can't be retrieved; offers opening lockers one
    /// after another, restarting the flow, or opening the side menu.
    /// </summary>
    public class RetrieveDeliveryDetailsErrorViewModel : OtaViewModelBase
    {
        #region Consts

        private static string ClassName => "[RetrieveDeliveryDetailsErrorViewModel]";

        #endregion

        #region Fields

        private ICommand _flyoutMenuCommand;
        private ICommand _openLockerCommand;

        private readonly Services.INavigationService _navigationService;

        #endregion

        #region Properties

        public ICommand FlyoutMenuCommand
        {
            get => _flyoutMenuCommand;
            private set => SetProperty(ref _flyoutMenuCommand, value);
        }

        public ICommand OpenLockerCommand
        {
            get => _openLockerCommand;
            private set => SetProperty(ref _openLockerCommand, value);
        }

        #endregion

        public RetrieveDeliveryDetailsErrorViewModel(Services.INavigationService navigationService)
        {
            _navigationService = navigationService;

            PageTitle = Resources.OTA_DeliveryDetails;
            OpenLockerCommand = CommandFactory.Create(OpenLocker);
            // Passing true always opens the flyout menu; it never closes it from this screen.
            FlyoutMenuCommand = CommandFactory.Create(() => _navigationService.ToggleFlyoutState(true));
        }

        /// <summary>
        /// Tries the lockers one after another instead of opening a single known locker, since no
        /// delivery details are available.
        /// </summary>
        private void OpenLocker() => OtaManager.StartOpeningLockersWithBruteForce();

        public override void Init(object initData)
        {
            base.Init(initData);

            // CancelCommand is assigned here rather than in the constructor, after base.Init, so
            // the restart action is set once the base has initialised.
            CancelCommand = CommandFactory.Create(OtaManager.StartAgain);
        }
    }
}
