/*
 * Modal waiting page whose constructor wraps the given title and message in a ModalWaitViewModel
 * and sets it as the binding context before the compiled XAML loads.
 */
using EvdaFen.SelfServe.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalWait : ContentPage
    {
        public string ModalTitle { get; set; }
        public string ModalMessage { get; set; }

        public ModalWait(string title, string message)
        {
            BindingContext = new ModalWaitViewModel()
            {
                Message = message,
                Title = title,
            };
            InitializeComponent();
        }
    }
}
