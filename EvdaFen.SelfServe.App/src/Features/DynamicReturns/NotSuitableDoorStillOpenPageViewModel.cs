/*
 * Page model for the page shown when a locker was unsuitable and its door is still open. It shows
 * an error header, and its continue command asks the returns manager to retry from this state.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;

using System.Windows.Input;

using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class NotSuitableDoorStillOpenPageViewModel : ReturnsViewModelBase
    {
        public ICommand ContinueCommand { get; set; }

        public NotSuitableDoorStillOpenPageViewModel(IDynamicReturnsManager dynamicReturnsManager) : base(dynamicReturnsManager)
        {
            PageHeaderTitle = Resources.DynamicReturns_DoorStillOpen;
            PageHeaderIcon = PageHeaderControl.Icons.Error;

            ContinueCommand = CommandFactory.Create(ContinueReturn);
        }

        /// <summary>
        /// Delegates to the manager, which decides the next step.
        /// </summary>
        private void ContinueReturn()
        {
            DynamicReturnsManager.TryAgainFromNotSuitableDoorStillOpen();
        }
    }
}
