/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML and binds it to a
 * ScanSpikeModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanSpike : Pages.ExtendedContentPage<ScanSpikeModel>
    {
        public ScanSpike()
        {
            InitializeComponent();
            // XAML bindings resolve against the ViewModel property inherited from the base page.
            BindingContext = ViewModel;
        }
    }
}
