/*
 * Builds the ordered array of home-screen menu entries from a settings flag, the application
 * controller's field-company and dynamic-access configuration, the current collection and
 * return-conditioning instances, and the app mode. BuildOptions reads all of these again on each
 * call, so the result reflects their state at that moment. The individual entries come from helper
 * methods inherited from MenuOptions.
 */
using System.Collections.Generic;
using System.Linq;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.Collection;
using EvdaFen.SelfServe.Core.Enums;
using EvdaFen.SelfServe.ReturnConditioning;

namespace EvdaFen.SelfServe.App.Features.Home
{
    public class HomeMenuOptionFactory : MenuOptions, IHomeMenuOptionFactory
    {
        private readonly IApplicationController _applicationController;
        private readonly IInstanceService<ReturnItemsConditioningInstance> _returnsConditoningInstance;
        private readonly IInstanceService<CollectionInstance> _collectionInstanceService;
        private readonly ISettingsService _settingsService;
        private readonly IAppModeService _appModeService;

        public HomeMenuOptionFactory(IApplicationController applicationController,
            IInstanceService<ReturnItemsConditioningInstance> returnsConditoningInstance,
            IInstanceService<CollectionInstance> collectionInstanceService, 
            ISettingsService settingsService,
            IAppModeService appModeService)
        {
            _applicationController = applicationController;
            _returnsConditoningInstance = returnsConditoningInstance;
            _collectionInstanceService = collectionInstanceService;
            _settingsService = settingsService;
            _appModeService = appModeService;
        }

        public MenuOption[] BuildOptions()
        {
            var prioritizeOnboarding = _settingsService.GetBoolSetting(Setting.PrioritizeOnboarding, true);
            var fieldCompanyConfiguration = _applicationController.FieldCompanyConfiguration;
            var dynamicAccessConfiguration = _applicationController.DynamicAccessConfiguration;

            // Latest deliveries is the first entry, and the array keeps the order of the Add
            // calls.
            var options = new List<MenuOption> { LatestDeliveriesMenuOption() };

            if (prioritizeOnboarding)
            {
                options.Add(MyDeliveryLocationOption());
            }
            else
            {
                options.Add(MyDeliveryLocationOptionLegacy());
            }

            // With no field-company configuration, every feature-dependent entry is skipped,
            // leaving only the delivery, profile, help, sign-out and possibly test-card entries.
            if (fieldCompanyConfiguration != null)
            {
                if (fieldCompanyConfiguration.AppBoxProvisioning.Enabled && fieldCompanyConfiguration.AppBoxOpening.Enabled)
                {
                    // Requires both provisioning and opening enabled; then onboarding plus granted
                    // access adds separate pickup and drop-off entries, while any other non-null
                    // dynamic configuration adds the single open-locker entry, and a null one adds
                    // neither.
                    if (prioritizeOnboarding && dynamicAccessConfiguration != null && dynamicAccessConfiguration.AccessGranted)
                    {
                        options.Add(PickUpMyDelivery());
                        options.Add(DropOffMyReturn());
                    }
                    else if (dynamicAccessConfiguration != null)
                    {
                        options.Add(OpenLockerWithMyPhoneOption());
                    }
                }

                if (fieldCompanyConfiguration.ReturnLabelOrdering.Enabled)
                {
                    options.Add(OrderReturnLabelsOption());
                }

                if (fieldCompanyConfiguration.Collection.Enabled)
                {
                    var scheduleCollectionInstance = _collectionInstanceService.GetInstance();
                    // The flag is true only when the collection instance holds at least one
                    // tracking number, so an empty list passes false.
                    options.Add(VerifyCollectionsOption(scheduleCollectionInstance.TrackingNumbers.Any()));
                }

                if (fieldCompanyConfiguration.ReturnConditioning.Enabled)
                {
                    var returnsConditoningInstance = _returnsConditoningInstance.GetInstance();
                    // The flag is true only when the conditioning instance holds at least one
                    // item.
                    options.Add(VerifyReturnsOption(returnsConditoningInstance.Items.ToArray().Any()));
                }
            }

            // Profile, help and sign-out are appended after all feature entries on every path.
            options.Add(UserProfileOption());
            options.Add(HelpAndSupportOption());
            options.Add(SignOutOption());
            
            // The test card appears in every mode other than Production.
            if (_appModeService.GetMode() != AppMode.Production)
            {
                options.Add(TestCardOption());
            }

            return options.ToArray();
        }
    }
}
