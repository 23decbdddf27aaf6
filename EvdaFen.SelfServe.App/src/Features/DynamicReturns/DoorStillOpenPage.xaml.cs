/*
 * Code-behind that binds this page to its base-supplied view model and disables back navigation.
 */
using Autofac;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Features.Dynamic;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class DoorStillOpenPage : ExtendedContentPage<DoorStillOpenPageViewModel>
    {
        public DoorStillOpenPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // True consumes the back press, keeping the user on this page.
            return true;
        }
    }
}
