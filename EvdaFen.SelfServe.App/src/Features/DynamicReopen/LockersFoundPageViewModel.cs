/*
 * View model that sets the page header text and blue information icon, and exposes a command that
 * awaits ReopenLockersAsync on the inherited ReopenLockerManager.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using EvdaFen.SelfServe.App.Controls;
using System.Windows.Input;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    public class LockersFoundPageViewModel : ReopenViewModelBase
    {
        private ICommand _reopenLockersCommand;
        public ICommand ReopenLockersCommand
        {
            get => _reopenLockersCommand;
            set
            {
                SetProperty(ref _reopenLockersCommand, value);
            }
        }

        public LockersFoundPageViewModel()
        {
            // The lambda reads ReopenLockerManager only when the command executes, not while this
            // constructor runs.
            ReopenLockersCommand = CommandFactory.Create(async () => 
                await ReopenLockerManager.ReopenLockersAsync());
            PageHeaderText = Resources.Reopen_LockersFound;
            PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
        }
    }
}
