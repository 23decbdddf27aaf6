/*
 * Base view model for reopen-locker pages: it holds the bindable header icon, header text and
 * search-again command, and Init wires search-again and cancel to the manager passed as init data.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    public class ReopenViewModelBase : SecureViewModelBase
    {
        private PageHeaderControl.Icons _pageHeaderIcon;
        public PageHeaderControl.Icons PageHeaderIcon
        {
            get => _pageHeaderIcon;
            set => SetProperty(ref _pageHeaderIcon, value);
        }

        private string _pageHeaderText;
        public string PageHeaderText
        {
            get => _pageHeaderText;
            set => SetProperty(ref _pageHeaderText, value);
        }

        private ICommand _searchAgainCommand;
        public ICommand SearchAgainCommand
        {
            get => _searchAgainCommand;
            set => SetProperty(ref _searchAgainCommand, value);
        }

        protected IReopenLockerManager ReopenLockerManager;

        public ReopenViewModelBase()
        {
            PageTitle = Resources.Reopen_ReopenLocker;
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // The `as` cast yields null for any other type or for null input, and then both
            // commands keep their previous values.
            ReopenLockerManager = initData as IReopenLockerManager;
            if (ReopenLockerManager != null)
            {
                // AsyncCommand awaits StartAgainAsync, while Cancel is synchronous and wrapped by
                // CommandFactory instead.
                SearchAgainCommand = new AsyncCommand(ReopenLockerManager.StartAgainAsync);
                CancelCommand = CommandFactory.Create(ReopenLockerManager.Cancel);
            }
        }

    }
}
