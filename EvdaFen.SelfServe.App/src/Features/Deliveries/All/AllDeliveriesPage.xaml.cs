/*
 * Code-behind for a compiled XAML page whose markup binds to the view model exposed by its base
 * page.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Deliveries.All
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllDeliveriesPage : ExtendedContentPage<AllDeliveriesViewModel>
    {
        public AllDeliveriesPage()
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against this view model once it becomes the
            // binding context.
            BindingContext = ViewModel;
        }
    }
}
