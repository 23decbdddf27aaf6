/*
 * Builds the page from its compiled XAML, then binds it to the view model supplied by its generic
 * base page.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.VerifyCollections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyCollectionsMainPage : ExtendedContentPage<VerifyCollectionsMainPageViewModel>
    {
        public VerifyCollectionsMainPage()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so the controls created from XAML inherit this
            // context.
            BindingContext = ViewModel;
        }
    }
}
