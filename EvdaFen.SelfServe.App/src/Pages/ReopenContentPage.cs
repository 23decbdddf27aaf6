/*
 * Base page for the reopen screens: it binds to its view model, hides the navigation bar and
 * blocks back navigation.
 */
namespace EvdaFen.SelfServe.App.Pages
{
    using Features.DynamicReopen;
    using Xamarin.Forms;

    public class ReopenContentPage<T> : ExtendedContentPage<T> where T : ReopenViewModelBase
    {
        protected ReopenContentPage(object initData) : base(initData)
        {
            BindingContext = ViewModel;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override bool OnBackButtonPressed()
        {
            // True marks the back press as handled, so Xamarin.Forms never pops the page.
            return true;
        }
    }
}
