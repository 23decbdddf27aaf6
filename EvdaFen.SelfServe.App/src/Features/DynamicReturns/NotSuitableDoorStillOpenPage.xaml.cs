/*
 * Code-behind for the not-suitable, door-still-open screen: loads its XAML, binds its view model
 * and disables hardware back.
 */
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class NotSuitableDoorStillOpenPage : ExtendedContentPage<NotSuitableDoorStillOpenPageViewModel>
    {
        public NotSuitableDoorStillOpenPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // A handled back press keeps the user here instead of navigating away.
            return true;
        }
    }
}
