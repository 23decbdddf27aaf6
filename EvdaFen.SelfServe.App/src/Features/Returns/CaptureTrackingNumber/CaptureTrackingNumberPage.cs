/*
 * Builds a XAML-compiled Xamarin.Forms page, binds it to the view model that its generic base page
 * exposes, and gives it a fixed title.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Features.Returns.CaptureTrackingNumber;
using SelfServeApiMock;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Returns.CaptureTrackingNumber
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CaptureTrackingNumberPage : ExtendedContentPage<CaptureTrackingNumberViewModel>
    {
        public CaptureTrackingNumberPage()
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against whatever context is set here, so they
            // read from the inherited ViewModel.
            this.BindingContext = this.ViewModel;
            this.Title = "Unable To Scan Barcode?";

        }
    }
}
