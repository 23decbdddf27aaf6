using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Tasks;
using EvdaFen.SelfServe.App.Tasks.Refresh;
using EvdaFen.SelfServe.App.Tasks.RetrieveConfig;
using EvdaFen.SelfServe.App.Tasks.SignOut;
using EvdaFen.SelfServe.App.Tasks.SyncLockerEvents;
using EvdaFen.SelfServe.App.Tasks.SyncLockerState;
using EvdaFen.SelfServe.App.Tasks.SyncSeldavanAppLockerActivity;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Starts each task runner on the thread pool and returns at once. Each runner is resolved
    /// when it starts, so it gets fresh services, and a runner that fails or is cancelled is only
    /// logged: its outcome reaches the app as the message it sends.
    /// </summary>
    public class BackgroundTaskStarter : IBackgroundTaskStarter
    {
        private readonly ILifetimeScope _scope;
        private readonly ILogger _logger;
        private readonly IApplicationFastCache _applicationFastCache;

        private static string ClassName => "[BackgroundTaskStarter]";

        public BackgroundTaskStarter(ILifetimeScope scope, ILogger logger, IApplicationFastCache applicationFastCache)
        {
            _scope = scope;
            _logger = logger;
            _applicationFastCache = applicationFastCache;
        }

        public void StartConfigRetrieval()
        {
            Start<RetrieveConfigTaskRunner>();
        }

        public void StartSignOutUser()
        {
            Start<SignOutTaskRunner>();
        }

        public void SyncKonnectAppLockerEvents()
        {
            Start<SyncKonnectAppLockerEventsTaskRunner>();
        }

        public void SyncSeldavanAppLockerActivity()
        {
            Start<SyncSeldavanAppLockerActivityTaskRunner>();
        }

        public void PerformRefresh()
        {
            Start<RefreshDataTaskRunner>();
        }

        public void PerformLockScan(int[] targetLockIds)
        {
            // Each scan gets a new source that replaces the earlier one in the cache, so a stop
            // button cancels only the latest scan. With no cache dictionary the scan still runs
            // but cannot be stopped from there.
            var cancellationTokenSource = new CancellationTokenSource();
            // Kept in the shared cache, where the workflows' stop buttons cancel the scan.
            _applicationFastCache.CancellationTokenSources?.AddOrUpdate(ApplicationFastCache.CancellationTokenSourceForLockerSearchingKey,
                cancellationTokenSource, (key, oldValue) => cancellationTokenSource);
            Start(nameof(ILockScanTaskRunner), () => _scope.Resolve<ILockScanTaskRunner>().Run(cancellationTokenSource, targetLockIds));
        }

        /// <summary>
        /// The caller gets the source and is the only one able to cancel the task.
        /// </summary>
        public CancellationTokenSource SampleTask()
        {
            var cancellationTokenSource = new CancellationTokenSource();
            Start(nameof(ISampleTaskRunner), () => _scope.Resolve<ISampleTaskRunner>().Run(cancellationTokenSource));
            return cancellationTokenSource;
        }

        public void PerformSyncLockerState()
        {
            Start<SyncLockerStateTaskRunner>();
        }

        public void PerformUpdateLockerState(int lockId)
        {
            // This runs with CancellationToken.None, so the update cannot be cancelled.
            Start(nameof(IUpdateLockerStateTaskRunner), () => _scope.Resolve<IUpdateLockerStateTaskRunner>().Run(CancellationToken.None, lockId));
        }

        private void Start<T>() where T : ITaskRunner
        {
            // The runner is resolved inside the lambda, on the pool thread when the task starts. A
            // resolution failure is caught and logged like a run failure.
            Start(typeof(T).Name, () => _scope.Resolve<T>().Run(CancellationToken.None));
        }

        private void Start(string runnerName, Func<Task> run)
        {
            var methodId = $"{ClassName}.[Start]";
            _logger.LogDebug($"{methodId} Starting {runnerName}");

            // The task is neither awaited nor kept, so Start returns before the runner begins.
            Task.Run(async () =>
            {
                try
                {
                    await run();
                    _logger.LogDebug($"{methodId} {runnerName} completed");
                }
                catch (OperationCanceledException)
                {
                    _logger.LogInfo($"{methodId} {runnerName} was cancelled");
                }
                catch (Exception e)
                {
                    _logger.LogError($"{methodId} {runnerName} failed: {e}");
                }
            });
        }
    }
}
