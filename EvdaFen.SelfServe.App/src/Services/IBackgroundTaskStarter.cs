/*
 * Starts background jobs. Every starter returns void, so callers cannot await completion; the
 * exception is SampleTask, which returns a CancellationTokenSource the caller can cancel.
 */
using System.Threading;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IBackgroundTaskStarter
    {
        void StartConfigRetrieval();
        void StartSignOutUser();
        void SyncKonnectAppLockerEvents();
        void SyncSeldavanAppLockerActivity();
        void PerformRefresh();
        void PerformLockScan(int[] targetLockIds);
        CancellationTokenSource SampleTask();

        void PerformSyncLockerState();
        void PerformUpdateLockerState(int lockId);
    }
}
