/*
 * A view model that only fixes the page header to an error icon and a processing-error message.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.Core;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    public class ErrorOpeningLockersPageViewModel : PickUpMyDeliveryViewModelBase
    {
        public ErrorOpeningLockersPageViewModel()
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            // The header text comes from the shared Common_ProcessingError resource string.
            PageHeaderText = Resources.Common_ProcessingError;
        }
    }
}
