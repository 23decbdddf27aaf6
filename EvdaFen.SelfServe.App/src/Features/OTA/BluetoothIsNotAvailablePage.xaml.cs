/*
 * A Xamarin.Forms page in the OTA flow that binds to its inherited view model and blocks the
 * hardware back button.
 */
using EvdaFen.SelfServe.App.Workflows.OTA;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BluetoothIsNotAvailablePage
    {
        public BluetoothIsNotAvailablePage(IOtaManager otaManager) : base(otaManager)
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
