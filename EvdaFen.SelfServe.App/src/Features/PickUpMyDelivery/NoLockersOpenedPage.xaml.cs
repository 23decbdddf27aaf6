/*
 * Xamarin.Forms code-behind for a page typed to NoLockersOpenedPageViewModel through its generic
 * base, with its XAML compiled ahead of time.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoLockersOpenedPage : PickUpMyDeliveryContentPage<NoLockersOpenedPageViewModel>
    {
        public NoLockersOpenedPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager) : base(pickUpMyDeliveryManager)
        {
            // By now the base constructor has already taken the manager, before the XAML layout
            // loads.
            InitializeComponent();
        }
    }
}
