/*
 * Xamarin.Forms page for one return item: the item goes to the base page constructor, and the page
 * binds its XAML to the inherited ViewModel.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.ReturnConditioning;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Returns.DetailPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnItemDetailsPage : ExtendedContentPage<ReturnItemDetailsViewModel>
    {
        public ReturnItemDetailsPage(ReturnItem returnItem)
            : base(returnItem)
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against the view model rather than the page
            // itself.
            BindingContext = ViewModel;
        }
    }
}
