/*
 * Site lookup page whose compiled XAML layout is built, then bound to the page's ViewModel.
 */
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.SiteLookup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SiteLookupPage : ExtendedContentPage<SiteLookupViewModel>
    {
        public SiteLookupPage()
        {
            InitializeComponent();

            // Child elements created by InitializeComponent inherit this context, so their XAML
            // bindings resolve against the view model.
            BindingContext = ViewModel;
        }
    }
}
