/*
 * Xamarin.Forms page tied to LockersFoundPageViewModel through its generic base, which receives
 * the pick-up manager; its XAML is compiled at build time.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockersFoundPage : PickUpMyDeliveryContentPage<LockersFoundPageViewModel>
    {
        public LockersFoundPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager) : base(pickUpMyDeliveryManager)
        {
            // Builds the XAML-defined controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
