/*
 * Defines a page and view model for the reopen flow that show an error icon and the
 * no-lockers-found message as the page header; the page hands its locker manager to the reopen
 * base page.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoLockersFoundPage : ReopenContentPage<NoLockersFoundPageViewModel>
    {
        public NoLockersFoundPage(IReopenLockerManager reopenLockerManager) : base(reopenLockerManager)
        {
            InitializeComponent();
        }
    }


    public class NoLockersFoundPageViewModel : ReopenViewModelBase
    {
        public NoLockersFoundPageViewModel()
        {
            // The header values are set in the constructor, so they are in place from the moment
            // the view model exists.
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.Reopen_NoLockersFound;
        }
    }


}
