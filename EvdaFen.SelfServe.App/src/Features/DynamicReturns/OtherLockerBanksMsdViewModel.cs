/*
 * View model for a returns helper page that lists locker banks handed to it at navigation, under
 * an error header saying no lockers were found. The list arrives only through Init. The info
 * command records an analytics event and then shows a one-button alert, and the search-again
 * command hands control back to the returns manager to restart from the helper page.
 */
using System.Collections.Generic;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class OtherLockerBanksMsdViewModel : ReturnsViewModelBase
    {
	    private List<LockerBank> _lockerBanks = new List<LockerBank>();
        private static string ClassName => "[OtherLockerBanksViewModel]";

        public ICommand LockerBankInfoCommand { get; set; }
        public List<LockerBank> LockerBanks
        {
            get => _lockerBanks;
            set => SetProperty(ref _lockerBanks, value);
        }

        public OtherLockerBanksMsdViewModel(IDynamicReturnsManager dynamicReturnsManager, IAnalyticsAdapter analyticsAdapter) : base(dynamicReturnsManager)
        {
            PageTitle = Resources.DropOffMyReturn_Title;
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderTitle = Resources.DynamicReturns_NoLockersFound;
            LockerBankInfoCommand = CommandFactory.Create(() =>
            {
                analyticsAdapter.TrackReturnsLockerBankHelpIcon();
                Application.Current.MainPage.DisplayAlert(
                        Resources.OtherLockerBank_InfoPopup_Title,
                        Resources.OtherLockerBank_InfoPopup_Text,
                        Resources.OtherLockerBank_InfoCancelButton_Text);
            });
            SearchAgainCommand = new AsyncCommand(dynamicReturnsManager.StartAgainFromHelperPage);
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // The as cast yields null when initData is not a List<LockerBank>, so any other
            // payload leaves LockerBanks null rather than the empty list it starts with.
            LockerBanks = initData as List<LockerBank>;
        }
    }
}
