/*
 * Backs the page shown when a locker was found but judged unsuitable. Init stores the found-locker
 * result passed as navigation data and decides whether the "too small" reason is offered, based on
 * a setting that lists field company ids. The continue command later hands that stored result and
 * the currently selected Reason to the returns manager to retry, so Init must run first. Cancel
 * pops the page, passing false to PopAsync.
 */
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using EvdaFen.SelfServe.Core.Enums;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class LockerNotSuitableViewModel : ReturnsViewModelBase
    {
        private readonly ISettingsService _settingsService;
        private readonly IApplicationController _applicationController;

        /// <summary>
        /// Stays null until Init receives a SuitableLockerFoundResult; continuing before that
        /// passes null to the manager.
        /// </summary>
        private SuitableLockerFoundResult _lockerFoundResult;
        private ReturnsLockerActivityCode _reason;
        private ICommand _continueCommand;
        private bool _lockerTooSmallVisible;

        public ReturnsLockerActivityCode Reason
        {
            get => _reason;
            set => SetProperty(ref _reason, value);
        }
        public ICommand ContinueCommand
        {
            get => _continueCommand;
            set => SetProperty(ref _continueCommand, value);
        }
        public bool LockerTooSmallVisible
        {
            get => _lockerTooSmallVisible;
            set => SetProperty(ref _lockerTooSmallVisible, value);
        }

        public LockerNotSuitableViewModel(IDynamicReturnsManager dynamicReturnsManager, INavigationService navigationService, ISettingsService settingsService, IApplicationController applicationController) : base(dynamicReturnsManager)
        {
            _settingsService = settingsService;
            _applicationController = applicationController;

            PageTitle = Resources.DropOffMyReturn_Title;
            PageHeaderIcon = PageHeaderControl.Icons.InformationAmber;

            CancelCommand = new AsyncCommand(async () => await navigationService.PopAsync(false));
            // Defaults to TooSmall; a binding may change it before continue.
            Reason = ReturnsLockerActivityCode.TooSmall;
            // The lambda reads _lockerFoundResult and Reason when the command runs, so values set
            // later by Init or by the view are the ones sent.
            ContinueCommand = CommandFactory.Create(() => dynamicReturnsManager.TryAgainFromLockerNotSuitable(_lockerFoundResult, Reason));
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Data of any other type leaves the previously stored result in place.
            if (initData is SuitableLockerFoundResult result)
                _lockerFoundResult = result;

            // With the setting absent the empty default matches no company, so the reason stays
            // visible.
            int[] fieldCompanyIds = _settingsService.GetIntArraySetting(Setting.HideLockerTooSmallReasonFieldCompanyIds, Array.Empty<int>());
            // A null configuration or null id makes this false. With ids [3, 7], company 7 hides
            // the reason and company 5 shows it.
            bool useFieldCompanies = _applicationController.FieldCompanyConfiguration?.FieldCompanyId is int fieldCompanyId
                                     && fieldCompanyIds.Contains(fieldCompanyId);

            LockerTooSmallVisible = !useFieldCompanies;
        }
    }
}
