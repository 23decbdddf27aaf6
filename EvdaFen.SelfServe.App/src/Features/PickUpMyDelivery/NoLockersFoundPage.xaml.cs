/*
 * Page whose constructor passes the pick-up delivery manager to its base page, then loads the
 * page's compiled XAML layout.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoLockersFoundPage
    {
        public NoLockersFoundPage(IPickUpMyDeliveryManager pickupMyDeliveryManager) : base(pickupMyDeliveryManager)
        {
            // Loads the XAML-defined controls; this runs only after the base constructor has
            // received the manager.
            InitializeComponent();
        }
    }
}
