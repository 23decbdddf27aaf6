/*
 * Decides how the collection flow starts. When the enhancements toggle is on, control passes
 * wholly to the pick-up-my-delivery manager. Otherwise the job-based setting and its mode choose
 * between starting the job-based manager, with or without a prompt, and showing the Pick Up My
 * Deliveries page with an analytics event. The latest delivery is fetched only when job-based is
 * on and the mode is not Only.
 */
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.DevModeControlToggleData;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows.OTA;
using EvdaFen.SelfServe.App.Features.PickUpMyDelivery;
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Workflows
{
    public class CollectionManager : ICollectionManager
    {
        private static string ClassName => $"[{nameof(CollectionManager)}]";

        private readonly ILogger _logger;
        private readonly IDeliveryInfoService _latestDeliveryService;
        private readonly IPickUpMyDeliveryToggles _pickUpMyDeliveryToggles;
        private readonly IPickUpMyDeliveryManager _pickUpMyDeliveryManager;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly INavigationService _navigationService;
        private readonly IPageBuilder _pageBuilder;
        private readonly IOtaManager _jobBasedManager;
        private readonly ICollectionCodeConfigurationService _collectionCodeConfigurationService;

        public CollectionManager(
            ILogger logger,
            IDeliveryInfoService latestDeliveryService,
            IPickUpMyDeliveryToggles pickUpMyDeliveryToggles,
            IPickUpMyDeliveryManager pickUpMyDeliveryManager,
            IAnalyticsAdapter analyticsAdapter,
            INavigationService navigationService,
            IPageBuilder pageBuilder,
            IOtaManager jobBasedManager,
            ICollectionCodeConfigurationService collectionCodeConfigurationService)
        {
            _logger = logger;
            _latestDeliveryService = latestDeliveryService;
            _pickUpMyDeliveryToggles = pickUpMyDeliveryToggles;
            _pickUpMyDeliveryManager = pickUpMyDeliveryManager;
            _analyticsAdapter = analyticsAdapter;
            _navigationService = navigationService;
            _pageBuilder = pageBuilder;
            _jobBasedManager = jobBasedManager;
            _collectionCodeConfigurationService = collectionCodeConfigurationService;
        }

        public async Task StartPickupMyDelivery()
        {
            var methodId = $"{ClassName}.[{nameof(StartPickupMyDelivery)}]";
            _logger.LogDebug($"{methodId} Entered method");

            // When the toggle is on, none of the job-based checks below run.
            if (_pickUpMyDeliveryToggles.PickUpMyDeliveryEnhancementsOn)
            {
                _logger.LogDebug($"{methodId} Pick Up My Delivery Enhancements On");
                await _pickUpMyDeliveryManager.StartAsync();
            }
            else
            {
                _logger.LogDebug($"{methodId} Pick Up My Delivery Enhancements Off");

                // With the job-based setting off, control falls straight through to the deliveries
                // page.
                if (_collectionCodeConfigurationService.IsJobBasedSettingOn())
                {
                    _logger.LogDebug($"{methodId} Job Based Setting On");

                    // The mode is nullable, and null never equals Only or Mixed, so a null mode
                    // ends at the deliveries page.
                    JobBasedMode? fieldCompanyJobBasedMode = _collectionCodeConfigurationService.GetJobBasedMode();

                    // Only mode starts the job-based manager without any delivery lookup, and the
                    // early return skips the deliveries page and its analytics event.
                    if (fieldCompanyJobBasedMode == JobBasedMode.Only)
                    {
                        _logger.LogDebug($"{methodId} Field Company Uses Job Based Mode Only");
                        _jobBasedManager.Start();
                        return;
                    }

                    // This call comes after the Only check, so Only mode makes no delivery
                    // request.
                    var delivery = await _latestDeliveryService.GetLatestDeliveryAsync();
                    // Both conditions must hold: Mixed with no latest delivery prompts, while
                    // Mixed with a non-null delivery continues to the deliveries page.
                    if ((delivery == null) && (fieldCompanyJobBasedMode == JobBasedMode.Mixed))
                    {
                        _logger.LogDebug($"{methodId} Expected Delivery False");
                        _logger.LogDebug($"{methodId} Field Company Uses Job Based Mode Mixed");

                        _jobBasedManager.StartWithPrompt();
                        return;
                    }
                }

                // This is reached when enhancements are off and either job-based is off or the
                // mode is not Only and not Mixed-without-delivery.
                _logger.LogDebug($"{methodId} Pick Up My Deliveries flow entered");
                _analyticsAdapter.TrackEvent("PickUpMyDeliveriesFlowEntered");
                _navigationService.Display(_pageBuilder.PickUpMyDeliveries());
            }
        }
    }
}
