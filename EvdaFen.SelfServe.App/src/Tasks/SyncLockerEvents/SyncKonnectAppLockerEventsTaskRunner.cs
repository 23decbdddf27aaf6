using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Services;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Tasks.SyncLockerEvents
{
    /// <summary>
    /// Sends the lock events journal (what the locks reported while they were opened and closed)
    /// to the API in one batch. The events sent are removed from the device only once the API has
    /// accepted them, so a failure leaves them for the next run.
    /// </summary>
    public class SyncKonnectAppLockerEventsTaskRunner : ITaskRunner
    {
        private readonly ILogger _logger;
        private readonly IDataTransmissionService _dataTransmissionService;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IMainThreadService _mainThreadService;
        private readonly EventManager _eventManager;

        private static string ClassName => "[SyncKonnectAppLockerEventsTaskRunner]";

        public SyncKonnectAppLockerEventsTaskRunner(ILogger logger,
            IDataTransmissionService dataTransmissionService,
            IAppConfiguration appConfiguration,
            IMessagingCenter messagingCenter,
            IMainThreadService mainThreadService,
            EventManager eventManager)
        {
            _logger = logger;
            _dataTransmissionService = dataTransmissionService;
            _appConfiguration = appConfiguration;
            _messagingCenter = messagingCenter;
            _mainThreadService = mainThreadService;
            _eventManager = eventManager;
        }

        public async Task Run(CancellationToken token)
        {
            var methodId = $"{ClassName}.[Run]";

            await Task.Run(async () =>
            {
                _logger.LogDebug($"{methodId} Synchronising lock events");

                token.ThrowIfCancellationRequested();

                // Result is true when nothing was pending or the API accepted the batch, false
                // otherwise.
                var result = new SyncKonnectAppLockerEventsCompletedResult { Result = await SendEvents() };

                _logger.LogDebug($"{methodId} Sending SyncKonnectAppLockerEventsCompletedResult ({result.Guid}) message to be handled...");
                _mainThreadService.RunOnMainThread(() => _messagingCenter.Send(result, nameof(SyncKonnectAppLockerEventsCompletedResult)));
            }, token);
        }

        /// <summary>
        /// True when there was nothing to send or the API accepted the events.
        /// </summary>
        private async Task<bool> SendEvents()
        {
            var methodId = $"{ClassName}.[SendEvents]";
            // The journal is read once; only these events are removed later, so events recorded
            // while the post is in flight stay for the next run.
            var events = _eventManager.GetEvents();

            // An empty journal counts as success and sends no request.
            if (events.Count == 0)
            {
                _logger.LogDebug($"{methodId} No lock events recorded - no synching to be carried out");
                return true;
            }

            _logger.LogDebug($"{methodId} Number of lock events to sync : {events.Count}");

            var instance = new PreSerialisedSubmitDataInstance
            {
                Endpoint = _appConfiguration.KonnectLockerEventsUrl().AsUri(),
                Instance = events.ToString(Formatting.None)
            };

            try
            {
                var response = await _dataTransmissionService.PostData(instance);
                // A null response or a non-success status counts as failure; no events are
                // removed.
                if (response == null || !response.IsSuccessStatusCode)
                {
                    _logger.LogError($"{methodId} Error returned when posting lock events: {response?.StatusCode} {response?.ReasonPhrase}");
                    return false;
                }
            }
            catch (Exception e)
            {
                _logger.LogError($"{methodId} Lock events could not be posted: {e.Message}");
                return false;
            }

            _logger.LogDebug($"{methodId} Removing the sent lock events from the device");
            // This runs outside the try: every sent event needs an "Id" that converts to a Guid,
            // or the exception leaves Run and no completion message is sent.
            _eventManager.RemoveEvents(events.Select(x => (Guid)x["Id"]));
            return true;
        }
    }
}
