/*
 * Backs a yes/no prompt page with two commands: yes starts the OTA manager handed in as init data,
 * and no shows the pick-up deliveries page in place of this one. The manager arrives only through
 * Init, so the yes command depends on Init having run first.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows.OTA;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class SearchUsingCollectionCodePromptPageViewModel : OtaViewModelBase
    {
        private static string ClassName => "[SearchUsingCollectionCodePromptPageViewModel]";

        private IOtaManager _otaManager { get; set; }

        private ICommand _yesCommand;

        private ICommand _noCommand;

        public ICommand YesCommand
        {
            get => _yesCommand;
            private set => SetProperty(ref _yesCommand, value);
        }

        public ICommand NoCommand
        {
            get => _noCommand;
            private set => SetProperty(ref _noCommand, value);
        }

        public SearchUsingCollectionCodePromptPageViewModel(INavigationService navigationService, IPageBuilder pageBuilder)
        {
            YesCommand = CommandFactory.Create(() =>
            {
                // Null-conditional call, so pressing yes before Init, or after Init received null,
                // does nothing.
                _otaManager?.Start();
            });

            NoCommand = CommandFactory.Create(() =>
            {
                //other UI flow foR user to search for items to collect
                navigationService.DisplayAndRemovePrevious(pageBuilder.PickUpMyDeliveries());
            });
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Null passes through this cast, but init data that is not an IOtaManager throws
            // InvalidCastException.
            _otaManager = (IOtaManager) initData;
        }
    }
}
