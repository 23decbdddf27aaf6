using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;


namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnsPage : ExtendedContentPage<ReturnsPageViewModel>
    {
        /// <summary>
        /// Returns screen page; its data and actions come from ReturnsPageViewModel through the
        /// base page.
        /// </summary>
        public ReturnsPage()
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this view model.
            BindingContext = ViewModel;
        }
    }
}
