/*
 * Code-behind for a compiled XAML page that builds its layout and binds it to the view model its
 * base page provides.
 */
using Xamarin.CommunityToolkit.Helpers;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.TestCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UiDemo : ExtendedContentPage<UiDemoViewModel>
    {
        public UiDemo()
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this object once InitializeComponent
            // has created the elements.
            BindingContext = ViewModel;
        }
    }
}
