/*
 * Page code-behind that passes the injected pickup manager to its base constructor, then builds
 * its compiled XAML layout.
 */
using EvdaFen.SelfServe.App.Workflows;

using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockerSearchPage
    {
        public LockerSearchPage(IPickUpMyDeliveryManager pickupMyDeliveryManager) : base(pickupMyDeliveryManager)
        {
            // Runs only after the base constructor has received the manager.
            InitializeComponent();
        }
    }
}
