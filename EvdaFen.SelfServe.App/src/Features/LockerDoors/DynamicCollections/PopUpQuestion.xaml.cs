/*
 * Code-behind for a content page whose XAML is compiled at build time. The constructor only loads
 * that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.DynamicCollections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpQuestion : ContentPage

    {
        public PopUpQuestion()
            
        {
            InitializeComponent();
            
        }
    }

    public class PopupQuestionPage
    {
    }
}
