/*
 * Page model for the no-available-lockers page, with an error icon and title. Its one command
 * passes the request for other locations to the returns manager, which decides where to go next.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;

using System.Windows.Input;

using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class NoAvailableLockersMsdViewModel : ReturnsViewModelBase
    {
        public ICommand FindOtherLocationsCommand { get; set; }

        public NoAvailableLockersMsdViewModel(IDynamicReturnsManager dynamicReturnsManager, INavigationService navigationService) : base(dynamicReturnsManager)
        {
            PageHeaderTitle = Resources.DynamicReturns_NoAvailableLockersFound;
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            FindOtherLocationsCommand = CommandFactory.Create(() => dynamicReturnsManager.FindOtherLocations());
        }
    }
}
