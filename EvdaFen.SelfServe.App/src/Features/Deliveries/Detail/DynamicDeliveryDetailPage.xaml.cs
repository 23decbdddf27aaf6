/*
 * Code-behind for a Xamarin.Forms page that hands the chosen delivery to its generic base page and
 * binds its XAML controls to the base's view model.
 */
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Deliveries.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DynamicDeliveryDetailPage : ExtendedContentPage<DynamicDeliveryDetailViewModel>
    {
        public DynamicDeliveryDetailPage(Delivery selectedDelivery) : base(selectedDelivery)
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against this ViewModel rather than the page
            // itself.
            BindingContext = ViewModel;
        }
    }
}
