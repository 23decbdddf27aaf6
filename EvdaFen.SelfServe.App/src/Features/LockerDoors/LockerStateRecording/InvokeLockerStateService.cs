/*
 * Callback run when a locker's state becomes known. Each time it is called, it logs under a fixed
 * class-name prefix and asks the background task starter to run the locker-state sync. It holds no
 * state of its own beyond its two injected services.
 */
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.LockerStateRecording
{
    /// <summary>
    /// Invokes sync locker state services after locker state check completion.
    /// </summary>
    public class InvokeLockerStateService : ILockerStateCallBack
    {
        private readonly ILogger _logger;
        private readonly IBackgroundTaskStarter _backgroundTaskStarter;

        /// <summary>
        /// Prefix for log lines, combined with the method name to give entries such as
        /// "[InvokeLockerStateService].[OnLockerStateKnown]".
        /// </summary>
        private static string ClassName => "[InvokeLockerStateService]";

        public InvokeLockerStateService(ILogger logger, IBackgroundTaskStarter backgroundTaskStarter)
        {
            _logger = logger;
            _backgroundTaskStarter = backgroundTaskStarter;
        }

        public void OnLockerStateKnown()
        {
            string methodName = $"{ClassName}.[{nameof(OnLockerStateKnown)}]";

            _logger.LogDebug($"{methodName} {nameof(_backgroundTaskStarter.PerformSyncLockerState)}");
            _backgroundTaskStarter.PerformSyncLockerState();
        }
    }
}
