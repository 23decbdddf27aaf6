/*
 * Sets up the pick-up error page by giving the shared header the error icon and the common error
 * text.
 */
using EvdaFen.SelfServe.App.Controls;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    public class ErrorPageViewModel : PickUpMyDeliveryViewModelBase
    {
        public ErrorPageViewModel()
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.Common_Error;
        }
    }
}
