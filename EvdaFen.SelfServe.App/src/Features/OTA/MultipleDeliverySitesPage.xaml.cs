/*
 * Shows the delivery-site screen, binds its XAML to the base page's view model, and blocks the
 * hardware back button.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleDeliverySitesPage : ExtendedContentPage<MultipleDeliverySitesPageViewModel>
    {
        public MultipleDeliverySitesPage(object otaManager) : base(otaManager)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the back button does not close this
            // page.
            return true;
        }
    }
}
