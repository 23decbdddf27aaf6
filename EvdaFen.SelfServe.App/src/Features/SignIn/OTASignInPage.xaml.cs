/*
 * Sign-in page that shows its XAML layout and binds it to the SignInViewModel supplied by its base
 * class.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Pages;

namespace EvdaFen.SelfServe.App.Features.SignIn
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class OTASignInPage : ExtendedContentPage<SignInViewModel>
    {      
        public OTASignInPage()
        {
            InitializeComponent();

            BindingContext = ViewModel;

        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false lets Xamarin.Forms handle the back press in the default way.
            return false;
        }
    }
}
