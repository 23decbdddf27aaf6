/*
 * Sets up the page shown when Bluetooth is unavailable, with an error header and a command that
 * restarts the returns flow through the manager.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class BluetoothIsNotAvailablePageViewModel : ReturnsViewModelBase
    {
        public BluetoothIsNotAvailablePageViewModel(IDynamicReturnsManager dynamicReturnsManager) : base(dynamicReturnsManager)
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderTitle = Resources.DynamicReturns_BluetoothIsNotAvailable;

            // AsyncCommand awaits the manager's restart method, which it takes as a Task-returning
            // delegate.
            SearchAgainCommand = new AsyncCommand(dynamicReturnsManager.StartAgainFromBluetoothNotAvailable);
        }
    }
}
