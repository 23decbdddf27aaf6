using System;
using System.Threading;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Core.Locks;

namespace EvdaFen.SelfServe.App.Tasks.ScanLock
{
    /// <summary>
    /// Runs one lock scan for the given locks (every lock nearby when none are given). The scanner
    /// reports the outcome as a LockScanCompletedResult message.
    /// </summary>
    public class LockScanTaskRunner : ILockScanTaskRunner
    {
        private readonly ILogger _logger;
        private readonly ILockScanner _lockScanner;

        private static string ClassName => "[LockScanTaskRunner]";

        public LockScanTaskRunner(ILogger logger, ILockScanner lockScanner)
        {
            _logger = logger;
            _lockScanner = lockScanner;
        }

        public async Task Run(CancellationTokenSource cancellationTokenSource, int[] lockIds)
        {
            var methodId = $"{ClassName}.[Run]";
            _logger.LogDebug($"{methodId} Scanning for locks [{(lockIds == null ? "all" : string.Join(",", lockIds))}]");

            cancellationTokenSource?.Token.ThrowIfCancellationRequested();

            await _lockScanner.ScanLocks(lockIds, cancellationTokenSource);

            _logger.LogDebug($"{methodId} Completed");
        }
    }
}
