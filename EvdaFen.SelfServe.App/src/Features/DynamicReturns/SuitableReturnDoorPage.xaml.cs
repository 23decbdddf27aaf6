/*
 * Shows a locker door chosen for a return and lets the user accept it, reject it, or open an info
 * popup about the locker bank. The page hands the found result to its base constructor. The view
 * model's Init fills the bank and door titles from that result and stores it so the reject command
 * can pass it back to the returns manager. While subscribed, a SuitableReturnDoorUpdateMessage
 * shows a loading state for one second and then re-runs Init with the new result. OnDisappearing
 * drops that subscription, and the hardware back button is ignored.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class SuitableReturnDoorPage : ExtendedContentPage<SuitableReturnDoorPageViewModel>
    {
        public SuitableReturnDoorPage(SuitableLockerFoundResult suitableLockerFound) : base(suitableLockerFound)
        {
            InitializeComponent();

            BindingContext = ViewModel;
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the user can leave this step only
        /// through the page's commands.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }

    public class SuitableReturnDoorPageViewModel : ReturnsViewModelBase
    {
        /// <summary>
        /// Prefix for log lines, giving "[SuitableReturnDoorPageViewModel]".
        /// </summary>
        private static string ClassName
        {
            get { return $"[{nameof(SuitableReturnDoorPageViewModel)}]"; }
        }

        public ICommand SuitableCommand { get; set; }

        public ICommand NotSuitableCommand { get; set; }

        public ICommand LockerBankInfoCommand { get; set; }

        private string _lockerBankTitle;

        public string LockerBankTitle
        {
            get => _lockerBankTitle;
            set => SetProperty(ref _lockerBankTitle, value);
        }

        private string _doorTitle;

        public string DoorTitle
        {
            get => _doorTitle;
            set => SetProperty(ref _doorTitle, value);
        }

        private bool _isLoading;

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// Set only by Init when it receives a SuitableLockerFoundResult, so it stays null until
        /// the first valid result arrives.
        /// </summary>
        private SuitableLockerFoundResult _lockerFoundResult;
        
        private readonly IMessagingCenter _messagingCenter;

        public SuitableReturnDoorPageViewModel(IDynamicReturnsManager dynamicReturnsManager, IMessagingCenter messagingCenter) : base(dynamicReturnsManager)
        {
            _messagingCenter = messagingCenter;
            
            SuitableCommand = CommandFactory.Create(dynamicReturnsManager.OpenLock);

            // The lambda reads the field when the command runs, so after an update message it
            // passes the latest result, not the one present at construction.
            NotSuitableCommand = CommandFactory.Create(() => dynamicReturnsManager.PotentialLockerNotSuitable(_lockerFoundResult));
            
            LockerBankInfoCommand = CommandFactory.Create(() => Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                Resources.OtherLockerBank_InfoPopup_Title,
                Resources.OtherLockerBank_InfoPopup_Text,
                Resources.OtherLockerBank_InfoCancelButton_Text));
            
            // The subscriber is this instance and the key is the message name; the Unsubscribe in
            // OnDisappearing must use the same type and name, or the handler stays registered.
            _messagingCenter.Subscribe<SuitableReturnDoorUpdateMessage>(this, nameof(SuitableReturnDoorUpdateMessage), async message =>
            {
                await Update(message.SuitableLockerFound);
            });
        }

        public override void OnDisappearing()
        {
            var context = $"{ClassName}.[{nameof(OnDisappearing)}]";
            Logger.LogDebug($"{context} Unsubscribing from {nameof(SuitableReturnDoorPageViewModel)} message");
            _messagingCenter.Unsubscribe<SuitableReturnDoorUpdateMessage>(this, nameof(SuitableReturnDoorUpdateMessage));
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // For any other initData, including null, the user is notified and sent home, and the
            // stored result and titles keep their previous values.
            if (initData is SuitableLockerFoundResult suitableLockerFoundResult)
            {
                LockerBankTitle = string.Format(Resources.SuitableReturnDoor_Title, suitableLockerFoundResult.SiteExternalId);
                DoorTitle = string.Format(Resources.SuitableReturnDoor_DoorTitle, suitableLockerFoundResult.DoorNumber);
                _lockerFoundResult = suitableLockerFoundResult;
            }
            else
            {
                App.DoNotifyUser(Resources.Error_Door_Number);
                App.ShowHomePage();
            }
        }
        
        /// <summary>
        /// Puts the loading title and flag up, waits one second, then reuses Init to show the new
        /// bank and door titles.
        /// </summary>
        public async Task Update(SuitableLockerFoundResult suitableReturnDoorUpdate)
        {
            IsLoading = true;
            LockerBankTitle = Resources.SuitableReturnDoor_LoadingTitle;
            
            await Task.Delay(1000);
            
            // A null update fails the type check in Init, so it leads to the error notice and home
            // page instead of new titles.
            Init(suitableReturnDoorUpdate);

            // Cleared even when Init took the error path.
            IsLoading = false;
        }
    }
}
