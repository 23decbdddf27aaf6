/*
 * View model for the reopen page that says a door is still open: it shows an error header, and
 * Init binds Continue to the manager's reopening-complete confirmation.
 */
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using static EvdaFen.SelfServe.App.Controls.PageHeaderControl;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    public class DoorStillOpenPageViewModel : ReopenViewModelBase
    {
        private ICommand _continueCommand;

        public ICommand ContinueCommand
        {
            get { return _continueCommand; }
            // SetProperty raises change notification, so a button bound before Init still receives
            // the command assigned there; until then it is null.
            set { SetProperty(ref _continueCommand, value); }
        }

        public DoorStillOpenPageViewModel() : base()
        {
            PageHeaderIcon = Icons.Error;
            PageHeaderText = Resources.Reopen_DoorStillOpen;
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            ContinueCommand = CommandFactory.Create(ReopenLockerManager.ReopeningCompleteConfirmedAsync);
        }
    }
}
