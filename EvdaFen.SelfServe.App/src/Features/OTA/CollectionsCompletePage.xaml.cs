/*
 * Xamarin.Forms page that binds its XAML to the view model exposed by its generic base page and
 * ignores hardware back presses.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public partial class CollectionsCompletePage : ExtendedContentPage<CollectionsCompletePageViewModel>
    {
        public CollectionsCompletePage(object initData) : base(initData)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }
    }
}
