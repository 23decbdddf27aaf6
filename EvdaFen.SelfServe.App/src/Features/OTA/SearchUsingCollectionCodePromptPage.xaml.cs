/*
 * Xamarin.Forms page that passes the OTA manager to its base page, binds to its view model and
 * blocks the back button.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows.OTA;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace EvdaFen.SelfServe.App.Features.OTA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobBasedSearchUsingCollectionCodePromptPage : ExtendedContentPage<SearchUsingCollectionCodePromptPageViewModel>
    {
        public JobBasedSearchUsingCollectionCodePromptPage(IOtaManager otaManager) : base(otaManager)
        {
            InitializeComponent();
            // XAML bindings resolve against the base page's view model.
            BindingContext = this.ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page stays open.
            return true;
        }
    }
}
