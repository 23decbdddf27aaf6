/*
 * Builds the dynamic returns page for found lockers, giving the inherited header the lockers-found
 * title and an information icon, and exposing a door-opening command that calls into the shared
 * returns manager.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class LockerFoundMsdPageViewModel : ReturnsViewModelBase
    {
        private static string className => $"[{nameof(LockerFoundMsdPageViewModel)}]";

        public ICommand OpenDoorCommand { get; set; }

        public LockerFoundMsdPageViewModel(IDynamicReturnsManager dynamicReturnsManager) : base(dynamicReturnsManager)
        {
            // The command wraps the manager's OpenLock method, so opening the door is handled by
            // the manager rather than by this view model.
            OpenDoorCommand = CommandFactory.Create(dynamicReturnsManager.OpenLock);
            PageHeaderTitle = Resources.DynamicReturns_LockersFound;
            PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
        }
    }
}
