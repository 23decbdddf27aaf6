/*
 * View model for the page that lists other locker banks the user might use when a return finds no
 * suitable locker, shown under an error header. Each time Init runs it executes the populate
 * command. That command asks IOtherLockerBanksService to build the bank list from one of two
 * sources, always with the user's field company id: the built-in sample lockers when both returns
 * toggles are on, or otherwise the lockers cached for the current sites plus every lock the lock
 * controller holds. Search again logs, records analytics and restarts the dynamic returns flow
 * through Controller, and cancel pops navigation to the root.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class OtherLockerBanksViewModel : SecureViewModelBase
    {
        /// <summary>
        /// Fixed locker entries used in place of cached site data when the returns toggles are on.
        /// The list belongs to this instance, so edits made to its entries in PopulateLockerBanks
        /// stay on these objects for later calls.
        /// </summary>
        private List<LockerInfo> _sampleData = new List<LockerInfo>
            {
                new LockerInfo(1, 1, 1, 29345, 23, "Site 1", "17216", FieldSupportDoorConfiguration.SingleDoorWithLock),
                new LockerInfo(1, 1, 1, 3010, 12, "Riverside Depot", "12345", FieldSupportDoorConfiguration.SingleDoorWithLock),
                new LockerInfo(1, 1, 1, 29347, 45, "Riverside Depot", "12345", FieldSupportDoorConfiguration.SingleDoorWithLock),
                new LockerInfo(1, 1, 1, 6485, 24, "Harbour Unit", "17216", FieldSupportDoorConfiguration.SingleDoorWithLock),
                new LockerInfo(1, 1, 1, 1, 2, "Site 1", "2", FieldSupportDoorConfiguration.SingleDoorNoLock),
                new LockerInfo(1, 2, 1, 1, 9, "Site 2", "17216", FieldSupportDoorConfiguration.SingleDoorWithLock),
                new LockerInfo(1, 2, 1, 1, 4, "Site 2", "4", FieldSupportDoorConfiguration.DoubleDoorWithLock),
                new LockerInfo(1, 3, 1, 1, 5, "Site 3", "5", FieldSupportDoorConfiguration.DoubleDoorNoLock),
                new LockerInfo(1, 3, 1, 1, 6, "Site 3", "6", FieldSupportDoorConfiguration.SingleDoorNoLock),
                new LockerInfo(1, 3, 1, 1, 7, "Site 3", "7", FieldSupportDoorConfiguration.NoDoorFreePickup),
                new LockerInfo(1, 3, 1, 1, 8, "Site 3", "8", FieldSupportDoorConfiguration.SingleDoorCardDoorFreeReturn),
                new LockerInfo(1, 3, 1, 1, 9, "Site 3", "9", FieldSupportDoorConfiguration.SingleDoorPreAuthoriseWithLock),
                new LockerInfo(1, 3, 1, 1, 10, "Site 3", "10", FieldSupportDoorConfiguration.SingleDoorPreAuthoriseNoLock),
                new LockerInfo(1, 3, 1, 1, 11, "Site 3", "11", FieldSupportDoorConfiguration.DoubleDoorNoLock)
            };

        #region Services

        private readonly INavigationService _navigationService;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IOtherLockerBanksService _otherLockerBanksService;
        private readonly IApplicationFastCache _applicationFastCache;
        private readonly ILockController _lockController;

        #endregion

        #region Properties

        private List<LockerBank> _lockerBanks = new List<LockerBank>();
        private PageHeaderControl.Icons _pageHeaderIcon;
        private string _pageHeaderTitle;
        private ICommand _searchAgainCommand;
        private ICommand _populateLockerBanksCommand;
        private ICommand _lockerBankInfoCommand;

        private static string ClassName => "[OtherLockerBanksViewModel]";
        public ICommand SearchAgainCommand
        {
            get => _searchAgainCommand;
            set => SetProperty(ref _searchAgainCommand, value);
        }
        public ICommand PopulateLockerBanksCommand
        {
            get => _populateLockerBanksCommand;
            set => SetProperty(ref _populateLockerBanksCommand, value);
        }

        public ICommand LockerBankInfoCommand
        {
            get => _lockerBankInfoCommand;
            set => SetProperty(ref _lockerBankInfoCommand, value);
        }

        public PageHeaderControl.Icons PageHeaderIcon
        {
            get => _pageHeaderIcon;
            set => SetProperty(ref _pageHeaderIcon, value);
        }
        public string PageHeaderTitle
        {
            get => _pageHeaderTitle;
            set => SetProperty(ref _pageHeaderTitle, value);
        }

        public List<LockerBank> LockerBanks
        {
            get => _lockerBanks;
            set => SetProperty(ref _lockerBanks, value);
        }
        #endregion

        #region Construction
        /// <summary>
        /// Dependencies are stored before the commands are built, because CancelCommand reads
        /// _navigationService when it is created. The header starts in the error state and nothing
        /// else in this class changes it.
        /// </summary>
        public OtherLockerBanksViewModel(INavigationService navigationService, IAnalyticsAdapter analyticsAdapter, IOtherLockerBanksService otherLockerBanksService, IApplicationFastCache applicationFastCache, ILockController lockController)
        {
            _navigationService = navigationService;
            _analyticsAdapter = analyticsAdapter;
            _otherLockerBanksService = otherLockerBanksService;
            _applicationFastCache = applicationFastCache;
            _lockController = lockController;

            PageHeaderTitle = Resources.Dynamic_NoLockersFound;
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            SearchAgainCommand = CommandFactory.Create(SearchAgain);
            PopulateLockerBanksCommand = CommandFactory.Create(PopulateLockerBanks);
            CancelCommand = CommandFactory.Create(_navigationService.PopToRoot);
            // Unlike the helper-page variant, this info command records no analytics before
            // showing the alert.
            LockerBankInfoCommand = CommandFactory.Create(() =>
            {
                Application.Current.MainPage.DisplayAlert(
                        Resources.OtherLockerBank_InfoPopup_Title,
                        Resources.OtherLockerBank_InfoPopup_Text,
                        Resources.OtherLockerBank_InfoCancelButton_Text);
            });
        }
        /// <summary>
        /// Logs the tap, records the analytics event, then restarts the whole dynamic returns flow
        /// from its start through Controller.
        /// </summary>
        private void SearchAgain()
        {
            var action = ClassName + ".[SearchAgain]";
            Logger.LogDebug($"{action} User clicked Search Again");
            _analyticsAdapter.TrackReturnsHelperPageSearchAgain();
            Controller.StartDynamicReturns();
        }
        private void PopulateLockerBanks()
        {
	        // Sample data is used only when ReturnsEnhancementsOn and UseControlToggles are both
	        // true. If either is false, the live cache and lock list are used instead.
	        if (App.ReturnsToggles.ReturnsEnhancementsOn && App.ReturnsToggles.UseControlToggles)
	        {
                if (App.ReturnsToggles.UseControlToggles)
                {
                    // Writes the current user's ids into two sample entries: the field person id
                    // into the entry at index 1 and the field company id into the entry at index
                    // 4, so those entries carry this user's ids when the service filters them.
                    // Repeated calls write the same values again.
                    _sampleData[1].FieldUserId = Controller.UserInfo.FieldPersonId.AsInt();
                    _sampleData[4].AssignedFieldCompanyId = Controller.UserInfo.FieldCompanyId.AsInt();
                }
                // The sample path passes an empty lock list, so the service gets no lock models to
                // match against the lockers.
                LockerBanks = _otherLockerBanksService.ReturnOtherLockerBanks(_sampleData, new List<IAppLockModel>(), Controller.UserInfo.FieldCompanyId.AsInt());
	        }
	        else
	        {
                // Live path: passes the lockers cached for the current sites, a list built from
                // all locks the lock controller holds, and the user's field company id.
                LockerBanks = _otherLockerBanksService.ReturnOtherLockerBanks(_applicationFastCache.LockerInfoAtCurrentSites, _lockController.Locks.All.ToList(), Controller.UserInfo.FieldCompanyId.AsInt());
            }
        }
        #endregion
        public override void Init(object initData)
        {
            base.Init(initData);
            // Population runs on every Init and replaces LockerBanks with a fresh list from the
            // service.
            PopulateLockerBanksCommand.Execute(null);
        }
    }
}
