/*
 * Door event callback that asks the background task starter for a Seldavan locker activity sync.
 * Before each request it writes a debug line tagged with the class and method name. It is
 * stateless between calls, so every event produces its own start request, whatever the order of
 * events.
 */
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Services;
using Humanizer;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.ActivityRecording
{
    /// <summary>
    /// Starts the same Seldavan sync on every door event, so each open, close, reopen and reclose
    /// triggers one sync start.
    /// </summary>
    public class InvokeAppLockerActivityService : IAppLockerActivityCallBack
    {
        /// <summary>
        /// Prefix for debug lines, combined with the method name, such as
        /// "[InvokeAppLockerActivityService].[OnOpen]".
        /// </summary>
        private static string ClassName => "[InvokeAppLockerActivityService]";

        private readonly ILogger _logger;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IBackgroundTaskStarter _backgroundTaskStarter;

        public InvokeAppLockerActivityService(ILogger logger, IMessagingCenter messagingCenter, IBackgroundTaskStarter backgroundTaskStarter)
        {
            _logger = logger;
            _messagingCenter = messagingCenter;
            _backgroundTaskStarter = backgroundTaskStarter;
        }

        public void OnOpen()
        {
            string methodId = ClassName + ".[OnOpen]";
            // nameof gives only the member name, so the line reads
            // "[InvokeAppLockerActivityService].[OnOpen] SyncSeldavanAppLockerActivity".
            _logger.LogDebug($"{methodId} {nameof(_backgroundTaskStarter.SyncSeldavanAppLockerActivity)}");
            _backgroundTaskStarter.SyncSeldavanAppLockerActivity();
        }

        public void OnClose()
        {
            string methodId = ClassName + ".[OnClose]";
            _logger.LogDebug($"{methodId} {nameof(_backgroundTaskStarter.SyncSeldavanAppLockerActivity)}");
            _backgroundTaskStarter.SyncSeldavanAppLockerActivity();
        }

        public void OnReopen()
        {
            string methodId = ClassName + ".[OnReopen]";
            _logger.LogDebug($"{methodId} {nameof(_backgroundTaskStarter.SyncSeldavanAppLockerActivity)}");
            _backgroundTaskStarter.SyncSeldavanAppLockerActivity();
        }

        public void OnReclose()
        {
            string methodId = ClassName + ".[OnReclose]";
            _logger.LogDebug($"{methodId} {nameof(_backgroundTaskStarter.SyncSeldavanAppLockerActivity)}");
            _backgroundTaskStarter.SyncSeldavanAppLockerActivity();
        }
    }
}
