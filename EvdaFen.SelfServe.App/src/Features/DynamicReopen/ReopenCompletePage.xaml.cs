/*
 * Defines the page and view model shown when a reopen finishes. The header gets an OK icon and
 * completion text, and a Done command hands control to the reopen locker manager. The page passes
 * its injected manager to the generic base page.
 */
namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    using EvdaFen.SelfServe.App.Controls;
    using EvdaFen.SelfServe.App.Pages;
    using EvdaFen.SelfServe.App.Workflows;
    using System.Windows.Input;
    using Xamarin.CommunityToolkit.ObjectModel;
    using Xamarin.Forms.Xaml;

    public partial class ReopenCompletePage : ReopenContentPage<ReopenCompletePageViewModel>
    {
        public ReopenCompletePage(IReopenLockerManager reopenLockerManager) : base(reopenLockerManager)
        {
            InitializeComponent();
        }
    }

    public class ReopenCompletePageViewModel : ReopenViewModelBase
    {
        private ICommand _doneCommand;

        public ICommand DoneCommand
        {
            get => _doneCommand;
            set => SetProperty(ref _doneCommand, value);
        }

        public ReopenCompletePageViewModel()
        {
            PageHeaderText = Resources.Dynamic_ReopenComplete;
            PageHeaderIcon = PageHeaderControl.Icons.Ok;
            // The lambda reads ReopenLockerManager only when the command runs, so the manager does
            // not need to be set while this constructor runs.
            DoneCommand = CommandFactory.Create(() => ReopenLockerManager.Done());
        }
    }
}
