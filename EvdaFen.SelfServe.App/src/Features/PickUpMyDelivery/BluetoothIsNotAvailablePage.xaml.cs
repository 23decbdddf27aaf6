/*
 * Code-behind for a compiled XAML page in the pick-up-my-delivery flow, passing the delivery
 * manager to its generic base page, which is typed by this page's view model.
 */
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BluetoothIsNotAvailablePage : Pages.PickUpMyDeliveryContentPage<BluetoothIsNotAvailablePageViewModel>
    {
        public BluetoothIsNotAvailablePage(IPickUpMyDeliveryManager pickUpMyDeliveryManager) 
            : base(pickUpMyDeliveryManager)
        {
            // Builds the controls declared in the matching XAML file.
            InitializeComponent();
        }
    }
}
