/*
 * Page typed to LockersFoundPageViewModel; its constructor hands the injected IReopenLockerManager
 * to the ReopenContentPage base, then loads its XAML.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockersFoundPage : ReopenContentPage<LockersFoundPageViewModel>
    {
        public LockersFoundPage(IReopenLockerManager reopenLockerManager) : base(reopenLockerManager)
        {
            // XamlCompilation above makes this XAML compiled ahead of time rather than parsed at
            // runtime.
            InitializeComponent();
        }
    }
}
