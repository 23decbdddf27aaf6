/*
 * Shows a locker-results screen bound to its view model and ignores the hardware back button.
 */
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockersFoundPage : ExtendedContentPage<LockersFoundPageViewModel>
    {
        public LockersFoundPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so back never pops this page.
            return true;
        }
    }
}
