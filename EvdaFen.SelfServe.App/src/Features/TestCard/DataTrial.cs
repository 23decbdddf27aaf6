/*
 * Xamarin.Forms page with compiled XAML; its constructor builds the markup, then makes the
 * inherited view model the binding source.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using EvdaFen.SelfServe.App.Pages;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataTrial : ExtendedContentPage<DataTrialModel>
    {
        public DataTrial()
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this context.
            BindingContext = this.ViewModel;
        }
    }
}
