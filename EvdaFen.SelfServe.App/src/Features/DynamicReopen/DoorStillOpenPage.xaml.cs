/*
 * Code-behind for a reopen-flow page whose view model is DoorStillOpenPageViewModel; it hands the
 * reopen locker manager to its base page and loads its compiled XAML.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoorStillOpenPage : ReopenContentPage<DoorStillOpenPageViewModel>
    {
        public DoorStillOpenPage(IReopenLockerManager reopenLockerManager) : base(reopenLockerManager)
        {
            InitializeComponent();
        }
    }
}
