/*
 * Gives the order-complete page its title and an OK command that sends the user back to the home
 * page.
 */
namespace EvdaFen.SelfServe.App.Pages
{
    using Common.Services;
    using ViewModels;
    using Xamarin.CommunityToolkit.ObjectModel;

    public class OrderCompleteViewModel : SecureViewModelBase
    {
        private System.Windows.Input.ICommand _okCommand;
        public System.Windows.Input.ICommand OkCommand
        {
            get => _okCommand;
            set => SetProperty(ref _okCommand, value);
        }
        
        public OrderCompleteViewModel(IApplicationController applicationController)
        {
            PageTitle = Resources.OrderCompletePage_Title;
            // The controller method is passed as a delegate, so the home page opens only when the
            // command runs.
            OkCommand = CommandFactory.Create(applicationController.ShowHomePage);
        }
    }
}
