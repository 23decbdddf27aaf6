/*
 * Error page whose compiled XAML layout is loaded at construction, with the pickup manager
 * forwarded to a generic base bound to ErrorPageViewModel.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorPage : PickUpMyDeliveryContentPage<ErrorPageViewModel>
    {
        /// <summary>
        /// The manager goes only to the base constructor; this class keeps no reference of its own.
        /// </summary>
        public ErrorPage(IPickUpMyDeliveryManager pickupMyDeliveryManager)
            : base(pickupMyDeliveryManager)
        {
            // Builds the controls declared in the page's XAML markup.
            this.InitializeComponent();
        }
    }
}
