/*
 * Sign-in page whose XAML bindings use the view model supplied by its generic base page.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.SignIn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInPage : ExtendedContentPage<SignInViewModel>
    {
        public SignInPage()
        {
            InitializeComponent();

            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false leaves the back press unhandled, so Xamarin.Forms still runs the
            // default back navigation.
            return false;
        }
    }
}
