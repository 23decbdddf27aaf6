/*
 * View model for the final returns page, shown with an OK header and the returns-complete title.
 * Done and Return more items each hand control to the matching method on the dynamic returns
 * manager, which decides the next step.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class ReturnsCompleteViewModel : ReturnsViewModelBase
    {
        public ICommand DoneCommand { get; set; }
        public ICommand ReturnMoreItemsCommand { get; set; }

        public ReturnsCompleteViewModel(IDynamicReturnsManager dynamicReturnsManager) : base(dynamicReturnsManager)
        {
            PageHeaderTitle = Resources.DynamicReturns_ReturnsComplete;
            PageHeaderIcon = PageHeaderControl.Icons.Ok;
            DoneCommand = CommandFactory.Create(DynamicReturnsManager.Done);
            ReturnMoreItemsCommand = CommandFactory.Create(DynamicReturnsManager.StartAgainFromReturnMoreItems);
        }
    }
}
