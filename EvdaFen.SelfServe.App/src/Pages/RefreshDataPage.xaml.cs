/*
 * Shows the refresh-data screen, binds its compiled XAML to a RefreshDataViewModel, and blocks
 * hardware back navigation.
 */
using EvdaFen.SelfServe.App.Features.RefreshData;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefreshDataPage : ExtendedContentPage<RefreshDataViewModel>
    {
        public RefreshDataPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true tells Xamarin.Forms the back press was handled, so the page stays
            // open.
            return true;
        }
    }
}
