/*
 * Compiled XAML page whose markup binds against its inherited view model.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockSetup : ExtendedContentPage<LockSetupModel>
    {
        public LockSetup()
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against this inherited ViewModel.
            BindingContext = ViewModel;
        }
    }
}
