/*
 * Page for verifying returns; it hands the found-locker result to its base page, binds to the
 * base's view model and blocks the back button.
 */
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyReturnsPage : ExtendedContentPage<VerifyReturnsPageViewModel>
    {
        public VerifyReturnsPage(SuitableLockerFoundResult suitableLockerFound) : base(suitableLockerFound)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the user cannot leave this page with
            // the hardware back button.
            return true;
        }

    }
}
