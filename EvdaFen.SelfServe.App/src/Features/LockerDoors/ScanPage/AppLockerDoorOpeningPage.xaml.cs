/*
 * Xamarin.Forms page that builds its XAML-compiled layout, then uses its ViewModel as the binding
 * context.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.ScanPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppLockerDoorOpeningPage : ExtendedContentPage<AppLockerDoorOpeningPageViewModel>
    {
        public AppLockerDoorOpeningPage()
        {
            InitializeComponent();

            // Elements created by InitializeComponent inherit this context for their bindings.
            BindingContext = ViewModel;
        }
    }
}
