/*
 * Pairs a compiled-XAML page with a view model whose header shows an error icon and the "no
 * lockers reopened" resource text. The page passes its injected reopen locker manager to the
 * generic base page.
 */
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    using EvdaFen.SelfServe.App.Controls;
    using EvdaFen.SelfServe.App.Pages;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoLockersOpenedPage : ReopenContentPage<NoLockersOpenedPageViewModel>
    {
        public NoLockersOpenedPage(IReopenLockerManager reopenLockerManager) : base(reopenLockerManager)
        {
            InitializeComponent();
        }
    }

    public class NoLockersOpenedPageViewModel : ReopenViewModelBase
    {
        public NoLockersOpenedPageViewModel()
        {
            // The header is set only here in the constructor, and nothing else in this view model
            // changes it.
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.Reopen_NoLockersReopened;
        }
    }
}
