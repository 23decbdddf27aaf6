/*
 * Screen for a no-available-lockers case, bound to its view model, with hardware back navigation
 * disabled.
 */
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class NoAvailableLockersMsdPage : ExtendedContentPage<NoAvailableLockersMsdViewModel>
    {
        public NoAvailableLockersMsdPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // True consumes the back press and keeps the user on this page.
            return true;
        }
    }
}
