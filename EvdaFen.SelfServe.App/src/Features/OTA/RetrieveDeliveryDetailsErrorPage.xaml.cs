/*
 * A XAML page bound to its view model that ignores the hardware back button, passing the OTA
 * manager to its base page.
 */
namespace EvdaFen.SelfServe.App.Features.OTA
{
    using Pages;
    using Workflows.OTA;

    public partial class RetrieveDeliveryDetailsErrorPage : ExtendedContentPage<RetrieveDeliveryDetailsErrorViewModel>
    {
        public RetrieveDeliveryDetailsErrorPage(IOtaManager otaManager) : base(otaManager)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the device back button cannot
            // leave this page.
            return true;
        }
    }
}
