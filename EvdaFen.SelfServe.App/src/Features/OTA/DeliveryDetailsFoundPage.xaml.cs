/*
 * Compiled XAML page that binds its markup to the view model exposed by its base page and keeps
 * the hardware back button from leaving it.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryDetailsFoundPage : ExtendedContentPage<DeliveryDetailsFoundPageViewModel>
    {
        public DeliveryDetailsFoundPage(object otaManager) : base(otaManager)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }
        /// <summary>
        /// Returning true marks the back press as handled, so Xamarin.Forms does not pop this page.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
