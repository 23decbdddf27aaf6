using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Waits that keep a screen up for a minimum time.
    /// </summary>
    public class TimerService : ITimerService
    {
        private readonly ILogger _logger;

        private static string ClassName => "[TimerService]";

        public TimerService(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Waits only for the part of the minimum that has not yet elapsed; nothing when it has.
        /// </summary>
        public async Task EnsureTimeElapsedAsync(int millisecondsToElapse, int elapsedMilliseconds)
        {
            var methodId = $"{ClassName}.[EnsureTimeElapsedAsync]";
            var remaining = millisecondsToElapse - elapsedMilliseconds;

            _logger.LogDebug($"{methodId} {elapsedMilliseconds} of {millisecondsToElapse} ms elapsed, waiting {(remaining > 0 ? remaining : 0)} ms");

            if (remaining > 0)
            {
                await Task.Delay(remaining);
            }
        }

        public async Task DelayAsync(int millisecondsToDelay)
        {
            var methodId = $"{ClassName}.[DelayAsync]";
            _logger.LogDebug($"{methodId} Waiting {millisecondsToDelay} ms");

            await Task.Delay(millisecondsToDelay);
        }
    }
}
