/*
 * Shows the door that was opened for a return and asks the user to confirm it suits the return,
 * report it as unsuitable, cancel, or read the locker bank info popup. Each command calls a method
 * on the returns manager directly. The view model keeps no result and subscribes to no messages,
 * so its titles change only through Init.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class VerifyReturnsLockerOpenPage : ExtendedContentPage<VerifyReturnsLockerOpenPageViewModel>
    {
        public VerifyReturnsLockerOpenPage(SuitableLockerFoundResult suitableLockerFound) : base(suitableLockerFound)
        {
            InitializeComponent();

            BindingContext = ViewModel;
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so leaving this step goes through the
        /// cancel or suitability commands.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }

    public class VerifyReturnsLockerOpenPageViewModel : SecureViewModelBase
    {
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

        public VerifyReturnsLockerOpenPageViewModel(IDynamicReturnsManager dynamicReturnsManager)
        {
            PageTitle = Resources.DropOffMyReturn_Title;
            
            SuitableCommand = CommandFactory.Create(dynamicReturnsManager.ContinueToVerifyReturn);

            // No result is passed here; the manager's method takes no argument.
            NotSuitableCommand = CommandFactory.Create(dynamicReturnsManager.RequestLockerNotSuitableReason);

            LockerBankInfoCommand = CommandFactory.Create(() => Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                Resources.OtherLockerBank_InfoPopup_Title,
                Resources.OtherLockerBank_InfoPopup_Text,
                Resources.OtherLockerBank_InfoCancelButton_Text));
            
            // CancelCommand is not declared in this class and comes from the base view model; here
            // it is bound to cancelling the locker that is already open.
            CancelCommand = CommandFactory.Create(dynamicReturnsManager.CancelOpenedLocker);
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Any other initData, including null, is ignored without notice, leaving both titles
            // at their previous values, null on first use.
            if (initData is SuitableLockerFoundResult suitableLockerFoundResult)
            {
                LockerBankTitle = string.Format(Resources.ReturnsLockerOpenPage_Title, suitableLockerFoundResult.SiteExternalId);
                DoorTitle = string.Format(Resources.ReturnsLockerOpenPage_DoorTitle, suitableLockerFoundResult.DoorNumber);
            }
        }
    }
}
