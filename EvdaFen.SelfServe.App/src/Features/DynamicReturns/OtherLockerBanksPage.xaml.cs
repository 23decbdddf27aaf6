/*
 * Code-behind that builds the XAML page and binds it to the view model exposed by the base page.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class OtherLockerBanksPage : ExtendedContentPage<OtherLockerBanksViewModel>
    {
        public OtherLockerBanksPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }
    }
}
