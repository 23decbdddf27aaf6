/*
 * Delays, or waits until a minimum time has passed given the milliseconds already elapsed.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Common.Services
{
    public interface ITimerService
	{
		Task EnsureTimeElapsedAsync(int millisecondsToElapse, int elapsedMilliseconds);

        Task DelayAsync(int millisecondsToDelay);
	}
}
