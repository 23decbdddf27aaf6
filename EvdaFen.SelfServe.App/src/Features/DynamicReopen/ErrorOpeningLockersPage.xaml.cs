/*
 * Builds a compiled XAML error page for the reopen flow that passes the injected locker manager to
 * its base page, with a view model that shows the error header icon and the shared
 * processing-error text.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorOpeningLockersPage : ReopenContentPage<ErrorOpeningLockersPageViewModel>
    {
        public ErrorOpeningLockersPage(IReopenLockerManager reopenLockerManager) : base(reopenLockerManager)
        {
            // The base constructor has already received the locker manager when this loads the
            // compiled XAML.
            InitializeComponent();
        }
    }

    public class ErrorOpeningLockersPageViewModel : ReopenViewModelBase
    {
        public ErrorOpeningLockersPageViewModel()
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.Common_ProcessingError;
        }
    }
}
