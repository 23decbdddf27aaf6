/*
 * Home screen code-behind that loads its compiled XAML, then binds the page to the inherited
 * ViewModel.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ExtendedContentPage<HomePageViewModel>
    {
        public HomePage()
        {
            InitializeComponent();
            // Bindings declared in the page's XAML resolve against this ViewModel instance.
            BindingContext = ViewModel;
        }
    }
}
