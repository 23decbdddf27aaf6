/*
 * A Xamarin.Forms page with compiled XAML that binds its controls to its view model.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.SignIn {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ChangeConfigPage : ExtendedContentPage<ChangeConfigViewModel> {
        public ChangeConfigPage() {
            InitializeComponent();
            // The XAML bindings resolve against the ViewModel property once InitializeComponent
            // has built the controls.
            this.BindingContext = this.ViewModel;
        }
        
        protected override bool OnBackButtonPressed() {
            // Returning false means the back press is left unhandled, so the default navigation
            // still runs.
            return false;
        }
    }
}
