/*
 * Code-behind for the locker-search screen: it hands the reopen locker manager to its generic base
 * page, typed to LockerSearchPageViewModel, then loads the compiled XAML.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockerSearchPage : ReopenContentPage<LockerSearchPageViewModel>
    {
        public LockerSearchPage(IReopenLockerManager reopenLockerManager) : base(reopenLockerManager)
        {
            InitializeComponent();
        }
    }
}
