/*
 * Base page for the pick-up-my-delivery screens: it binds to its view model and hides the
 * navigation bar.
 */
namespace EvdaFen.SelfServe.App.Pages
{
    using Features.PickUpMyDelivery;
    using Xamarin.Forms;

    public class PickUpMyDeliveryContentPage<T> : ExtendedContentPage<T> where T : PickUpMyDeliveryViewModelBase
    {
        protected PickUpMyDeliveryContentPage(object initData) : base(initData)
        {
            BindingContext = ViewModel;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so the user cannot back out of this
            // flow.
            return true;
        }
    }
}
