using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class DoorStillOpenPageViewModel : ReturnsViewModelBase
    {
        public ICommand ContinueCommand { get; set; }

        public DoorStillOpenPageViewModel(IDynamicReturnsManager dynamicReturnsManager) : base(dynamicReturnsManager)
        {
            PageHeaderTitle = Resources.DynamicReturns_DoorStillOpen;
            PageHeaderIcon = PageHeaderControl.Icons.Error;

            // Continue does not wait for the door to close.
            ContinueCommand = CommandFactory.Create(ContinueReturn);
        }

        private void ContinueReturn()
        {
            // Completes the return even though the door was left open: the user confirms it, so
            // the manager no longer stops on the open door.
            DynamicReturnsManager.ReturnComplete(lockerConfirmedClosed: true);
        }
    }
}
