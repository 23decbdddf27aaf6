using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.Configuration;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.TestCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeatureTogglesPage : ExtendedContentPage<FeatureTogglesViewModel>
    {
        public FeatureTogglesPage()
        {
            InitializeComponent();
            // The switches bind to the toggle stores through this view model.
            BindingContext = ViewModel;
        }
    }
}
