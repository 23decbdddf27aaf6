/*
 * Displays the no-lockers-found screen with its view model as binding context and swallows
 * hardware back presses.
 */
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoLockersFoundPage : ExtendedContentPage<NoLockersFoundPageViewModel>
    {
        public NoLockersFoundPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true stops Xamarin.Forms from popping the page on back.
            return true;
        }
    }
}
