using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Pages
{
    /// <summary>
    /// The title and message a wait modal shows while work goes on behind it.
    /// </summary>
    public class ModalWaitViewModel : ObservableObject
    {
        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _message;
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
    }
}
