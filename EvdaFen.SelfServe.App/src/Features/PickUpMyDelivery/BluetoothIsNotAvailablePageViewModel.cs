/*
 * View model that only sets the page header, using an error icon and a localized message from the
 * app resources.
 */
using EvdaFen.SelfServe.App.Controls;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    public class BluetoothIsNotAvailablePageViewModel : PickUpMyDeliveryViewModelBase
    {
        public BluetoothIsNotAvailablePageViewModel()
        {
            // Both values are set in the constructor.
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.PickUpMyDelivery_BluetoothIsNotAvailable;
        }
    }
}
