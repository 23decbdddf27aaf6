/*
 * Shows a Xamarin.Forms page with XAML compiled at build time and bound to its view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UiDemosPage : Pages.ExtendedContentPage<UiDemosViewModel>
    {
        public UiDemosPage()
        {
            InitializeComponent();
            // The XAML's bindings then resolve against the page's ViewModel property.
            BindingContext = ViewModel;
        }
    }
}
