/*
 * Xamarin.Forms page whose XAML-compiled layout is bound to the view model exposed by its generic
 * base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Home
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HelpSupportMenu : EvdaFen.SelfServe.App.Pages.ExtendedContentPage<HelpSupportMenuViewModel>
    {
        public HelpSupportMenu()
        {
            InitializeComponent();

            // XAML bindings on this page resolve against this ViewModel.
            BindingContext = ViewModel;
        }
    }
}
