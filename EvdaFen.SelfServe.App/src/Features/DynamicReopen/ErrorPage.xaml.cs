/*
 * Error page that hands the reopen locker manager to its base class and loads its compiled XAML
 * layout.
 */
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorPage
    {
        public ErrorPage(IReopenLockerManager reopenLockerManager)
            : base(reopenLockerManager)
        {
            // Builds the XAML-defined controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
