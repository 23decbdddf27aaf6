/*
 * Content page built from its XAML markup, with no added code-behind logic.
 */
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.SignIn
{
    public partial class LoadingIndicatorPage : ContentPage
    {
        public LoadingIndicatorPage()
        {
            InitializeComponent();
        }
    }
}
