/*
 * Door event callback that starts a Konnect locker event sync only when a door closes or recloses.
 * Opening and reopening do nothing. Each triggering call writes a debug line tagged with the class
 * and method name first.
 */
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Services;
using Humanizer;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.ActivityRecording
{
    public class InvokeKonnectEventServiceOnClosingDoor : IAppLockerActivityCallBack
    {
        private static string ClassName => "[InvokeKonnectEventServiceOnClosingDoor]";

        private readonly ILogger _logger;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IBackgroundTaskStarter _backgroundTaskStarter;

        public InvokeKonnectEventServiceOnClosingDoor(ILogger logger, IMessagingCenter messagingCenter, IBackgroundTaskStarter backgroundTaskStarter)
        {
            _logger = logger;
            _messagingCenter = messagingCenter;
            _backgroundTaskStarter = backgroundTaskStarter;
        }

        /// <summary>
        /// Intentionally empty: opening starts no Konnect sync.
        /// </summary>
        public void OnOpen()
        {
            
        }

        public void OnClose()
        {
            string methodId = ClassName + ".[OnClose]";
            // The log reads "[InvokeKonnectEventServiceOnClosingDoor].[OnClose]
            // SyncKonnectAppLockerEvents".
            _logger.LogDebug($"{methodId} {nameof(_backgroundTaskStarter.SyncKonnectAppLockerEvents)}");
            _backgroundTaskStarter.SyncKonnectAppLockerEvents();
        }

        /// <summary>
        /// Intentionally empty, like OnOpen: reopening starts no Konnect sync.
        /// </summary>
        public void OnReopen()
        {
            
        }

        public void OnReclose()
        {
            string methodId = ClassName + ".[OnReclose]";
            _logger.LogDebug($"{methodId} {nameof(_backgroundTaskStarter.SyncKonnectAppLockerEvents)}");
            _backgroundTaskStarter.SyncKonnectAppLockerEvents();
        }
    }
}
