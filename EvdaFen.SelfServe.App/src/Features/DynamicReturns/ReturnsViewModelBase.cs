/*
 * Base view model for the dynamic returns pages. It keeps the returns manager for derived view
 * models, exposes a bindable header icon and title, and binds cancel and search-again to manager
 * actions. Derived pages such as the spinner set the header after this constructor has run.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using ReturnsResources = EvdaFen.SelfServe.App.Resources;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class ReturnsViewModelBase : SecureViewModelBase
    {
        protected readonly IDynamicReturnsManager DynamicReturnsManager;

        private PageHeaderControl.Icons _pageHeaderIcon;
        public PageHeaderControl.Icons PageHeaderIcon { get => _pageHeaderIcon; set => SetProperty(ref _pageHeaderIcon, value); }

        private string _pageHeaderTitle;
        public string PageHeaderTitle { get => _pageHeaderTitle; set => SetProperty(ref _pageHeaderTitle, value); }

        private ICommand _searchAgainCommand;
        public ICommand SearchAgainCommand { get => _searchAgainCommand; set => SetProperty(ref _searchAgainCommand, value); }

        public ReturnsViewModelBase(IDynamicReturnsManager dynamicReturnsManager)
        {
            DynamicReturnsManager = dynamicReturnsManager;

            // CancelCommand and PageTitle are inherited, so every returns page cancels through the
            // same manager call.
            CancelCommand = CommandFactory.Create(DynamicReturnsManager.Cancel);
            PageTitle = ReturnsResources.Dynamic_DropOffMyReturn;

            // AsyncCommand is used because this manager action is asynchronous.
            SearchAgainCommand = new AsyncCommand(dynamicReturnsManager.StartAgainFromSearchAgain);
        }
    }
}
