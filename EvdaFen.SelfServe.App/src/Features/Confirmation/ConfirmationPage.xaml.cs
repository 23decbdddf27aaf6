/*
 * Builds the confirmation page by passing the submitted data to the base constructor, loading the
 * compiled XAML, then binding the page to ViewModel.
 */
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Confirmation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationPage
    {
        public ConfirmationPage(Common.Core.CommonSubmitDataInstance submitDataInstance) : base(submitDataInstance)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }
    }
}
