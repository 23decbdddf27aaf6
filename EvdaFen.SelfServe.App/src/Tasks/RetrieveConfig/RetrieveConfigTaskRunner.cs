using System.Threading;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Services;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Tasks.RetrieveConfig
{
    /// <summary>
    /// Runs one config retrieval, reporting each step as a RetrieveConfigStatusMessage, and ends
    /// with exactly one ConfigRetrievalResult message. Both are sent on the main thread under
    /// their class names.
    /// </summary>
    public class RetrieveConfigTaskRunner : ITaskRunner
    {
        private readonly IConfigRetrievalService _configRetrievalService;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IMainThreadService _mainThreadService;
        private readonly ILogger _logger;

        private static string ClassName => "[RetrieveConfigTaskRunner]";

        public RetrieveConfigTaskRunner(IConfigRetrievalService configRetrievalService,
            IMessagingCenter messagingCenter,
            IMainThreadService mainThreadService,
            ILogger logger)
        {
            _configRetrievalService = configRetrievalService;
            _messagingCenter = messagingCenter;
            _mainThreadService = mainThreadService;
            _logger = logger;
        }

        public async Task Run(CancellationToken token)
        {
            var methodId = $"{ClassName}.[Run]";

            // The retrieval runs on the thread pool; each message is handed to the main thread
            // before it is sent.
            await Task.Run(async () =>
            {
                _logger.LogDebug($"{methodId} Retrieving config");

                // If the token is already cancelled, no result message is sent and awaiting Run
                // throws OperationCanceledException. Once retrieval starts it runs to the end.
                token.ThrowIfCancellationRequested();

                // ConfigRetrievalService turns its own failures into an error result, so with it a
                // result always comes back here.
                var result = await _configRetrievalService.RetrieveConfig(SendStatusMessage);

                _logger.LogDebug($"{methodId} Sending ConfigRetrievalResult ({result.Guid}) message to be handled...");
                _mainThreadService.RunOnMainThread(() => _messagingCenter.Send(result, nameof(ConfigRetrievalResult)));
            }, token);
        }

        private void SendStatusMessage(string message)
        {
            var methodId = $"{ClassName}.[SendStatusMessage]";
            var statusMessage = new RetrieveConfigStatusMessage(message);

            _logger.LogDebug($"{methodId} Sending RetrieveConfigStatusMessage ({statusMessage.Guid}) message to be handled...");
            // Each status line becomes its own message with its own Guid, which the log line uses
            // to match sends with handling.
            _mainThreadService.RunOnMainThread(() => _messagingCenter.Send(statusMessage, nameof(RetrieveConfigStatusMessage)));
        }
    }
}
