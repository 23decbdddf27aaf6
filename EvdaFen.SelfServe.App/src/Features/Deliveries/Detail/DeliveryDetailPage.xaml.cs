/*
 * Shows one selected delivery on a XAML-compiled page, handing the delivery to the base page and
 * binding the page to its view model.
 */
namespace EvdaFen.SelfServe.App.Features.Deliveries.Detail
{
    using Common.Models;
    using Pages;

    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DeliveryDetailPage : ExtendedContentPage<DeliveryDetailViewModel>
    {
        public DeliveryDetailPage(Delivery selectedDelivery)
            : base(selectedDelivery)
        {
            InitializeComponent();

            // Set after InitializeComponent so the bindings declared in XAML resolve against the
            // inherited ViewModel.
            BindingContext = ViewModel;
        }
    }
}
