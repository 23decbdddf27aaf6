/*
 * Code-behind for a compiled-XAML page that binds its markup to the view model supplied by the
 * base page and ignores the hardware back button.
 */
using Autofac;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Features.Dynamic;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BluetoothIsNotAvailablePage : ExtendedContentPage<BluetoothIsNotAvailablePageViewModel>
    {
        public BluetoothIsNotAvailablePage()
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
