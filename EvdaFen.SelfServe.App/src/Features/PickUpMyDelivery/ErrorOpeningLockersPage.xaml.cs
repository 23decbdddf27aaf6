/*
 * Backs a XAML page typed to its error view model, handing the pick-up manager to the base page
 * and building the page's compiled markup.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorOpeningLockersPage : PickUpMyDeliveryContentPage<ErrorOpeningLockersPageViewModel>
    {
        public ErrorOpeningLockersPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager) : base(pickUpMyDeliveryManager)
        {
            // Builds the controls declared in the XAML, so it must run in the constructor before
            // the page is shown.
            InitializeComponent();
        }
    }
}
