/*
 * Xamarin.Forms page that builds its compiled XAML layout, then binds it to the ViewModel it
 * inherits from its generic base page.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.SiteDetails
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SiteDetailsPage : ExtendedContentPage<SiteDetailsViewModel>
    {
        public SiteDetailsPage(object initData) : base(initData)
        {
            InitializeComponent();
            // Set after InitializeComponent so that bindings declared in the XAML resolve against
            // ViewModel.
            BindingContext = ViewModel;
        }
    }
}
