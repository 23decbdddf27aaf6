/*
 * Page code-behind that loads compiled XAML, then binds it to the base page's ViewModel.
 */
using EvdaFen.SelfServe.App.Common;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderComplete : ExtendedContentPage<OrderCompleteViewModel>
    {
        public OrderComplete()
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML-created child controls inherit ViewModel
            // for their bindings.
            BindingContext = ViewModel;
        }
    }
}
