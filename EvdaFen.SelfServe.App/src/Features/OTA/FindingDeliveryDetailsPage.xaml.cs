/*
 * A compiled-XAML page whose bindings read the ViewModel property of its generic base page, and
 * which refuses back navigation.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows.OTA;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindingDeliveryDetailsPage : ExtendedContentPage<FindingDeliveryDetailsViewModel>
    {
        public FindingDeliveryDetailsPage(IOtaManager otaManager) : base(otaManager)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the back press was handled, so the hardware back
        /// button never leaves this page.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
