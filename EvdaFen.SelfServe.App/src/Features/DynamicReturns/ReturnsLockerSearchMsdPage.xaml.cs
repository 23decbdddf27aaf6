/*
 * Code-behind for a compiled XAML page that binds its controls to ViewModel and ignores the
 * hardware back button.
 */
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnsLockerSearchMsdPage
    {
        public ReturnsLockerSearchMsdPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page stays on the navigation
            // stack.
            return true;
        }
    }
}
