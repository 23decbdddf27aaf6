/*
 * A page that lists delivery location options and passes the tapped option's destination to its
 * view model.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels.DeliveryLocation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectDeliveryLocation : ExtendedContentPage<SelectDeliveryLocationViewModel>
    {
        public SelectDeliveryLocation() : base()
        {
            InitializeComponent();

            this.BindingContext = this.ViewModel;
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this event again with a null item, which
            // this check ignores.
            if (e.SelectedItem == null)
            {
                return;
            }

            ((ListView)sender).SelectedItem = null; //de-select

            // The cast requires every list item to be a Home.DeliveryLocationOption.
            var item = (Home.DeliveryLocationOption)e.SelectedItem;
            ((SelectDeliveryLocationViewModel)BindingContext).OnUserSelectedDeliveryOption(item.DeliveryDestination);
        }
    }
}
