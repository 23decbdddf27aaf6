/*
 * Page for entering collection details, bound to the view model supplied by its base class; it
 * focuses the company code entry whenever shown and blocks hardware back navigation.
 */
using EvdaFen.SelfServe.App.Workflows.OTA;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.OTA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddCollectionDetailsPage : EvdaFen.SelfServe.App.Pages.ExtendedContentPage<EvdaFen.SelfServe.App.Features.OTA.AddCollectionDetailsViewModel>
	{
		public AddCollectionDetailsPage (IOtaManager otaManager) : base(otaManager)
		{
			InitializeComponent ();
            
            // Set Binding context
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not only the first, so returning to the page puts input
            // back in this entry.
            companyCodeEntry.Focus();
        }

        protected override bool OnBackButtonPressed()
        {
            // True marks the press as handled, so the hardware back button never pops this page.
            return true;
        }
    }
}
