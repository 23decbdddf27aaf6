/*
 * A Xamarin.Forms page whose bindings resolve against the view model from its base class, and
 * which ignores the hardware back button.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoorOpeningPage : ExtendedContentPage<DoorOpeningPageViewModel>
    {
        public DoorOpeningPage(object initData) : base(initData)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the default navigation never pops
            // this page.
            return true;
        }
    }
}
