/*
 * Page model for the no-lockers-found page; it only sets an error icon and a title, and it has no
 * commands.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;


using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class NoLockersFoundPageViewModel : ReturnsViewModelBase
    {
        public NoLockersFoundPageViewModel(IDynamicReturnsManager dynamicReturnsManager) : base(dynamicReturnsManager)
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderTitle = Resources.DynamicReturns_NoLockersFound;
        }
    }
}
