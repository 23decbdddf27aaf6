/*
 * Shows a Xamarin.Forms page whose XAML binds to the base class's view model, and keeps the
 * hardware back button from leaving it.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnsSpinnerPage : ExtendedContentPage<ReturnsSpinnerPageViewModel>
    {
        public ReturnsSpinnerPage(string pageHeaderTitle)
            : base(pageHeaderTitle)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so Xamarin.Forms does not pop this
            // page.
            return true;
        }
    }
}
