/*
 * Code-behind for a XAML-compiled Xamarin.Forms page that builds its layout, then binds it to the
 * base page's ViewModel.
 */
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels.ConfirmOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmReturnLabelOrder : EvdaFen.SelfServe.App.Pages.ExtendedContentPage<ConfirmReturnLabelOrderModel>
    {
        public ConfirmReturnLabelOrder()
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this ViewModel.
            BindingContext = ViewModel;
        }
    }
}
