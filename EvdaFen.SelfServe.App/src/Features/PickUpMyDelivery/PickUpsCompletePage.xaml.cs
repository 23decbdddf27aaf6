/*
 * Code-behind for a page typed to PickUpsCompletePageViewModel through its generic base; the base
 * takes the manager first, then the XAML layout is built.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    public partial class PickUpsCompletePage : PickUpMyDeliveryContentPage<PickUpsCompletePageViewModel>
    {
        public PickUpsCompletePage(IPickUpMyDeliveryManager pickUpMyDeliveryManager) : base(pickUpMyDeliveryManager)
        {
            InitializeComponent();
        }
    }
}
