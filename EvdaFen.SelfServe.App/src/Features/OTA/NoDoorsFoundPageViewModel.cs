/*
 * View model for the screen shown when no locker door is found, with an error header. It offers
 * cancelling the OTA flow or searching again.
 */
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows.OTA;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class NoDoorsFoundPageViewModel : OtaViewModelBase
    {
        private ICommand _searchAgainCommand;

        private IOtaManager _otaManager { get; set; }
        public ICommand SearchAgainCommand
        {
            get { return _searchAgainCommand; }
            set { _searchAgainCommand = value; }
        }

        public NoDoorsFoundPageViewModel()
        {
            PageHeaderIcon = Controls.PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.OTA_LockerNotFound;

            // These lambdas read _otaManager only when run, so they work only after Init has set
            // it.
            CancelCommand = CommandFactory.Create(() => _otaManager.CancelOta());
            SearchAgainCommand = CommandFactory.Create(() => _otaManager.StartOpeningLockers());
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // A direct cast, so init data that is not an IOtaManager throws here.
            _otaManager = (IOtaManager)initData;
        }
    }
}
