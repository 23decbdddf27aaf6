/*
 * Scans locks in an endless loop until cancelled or until an exception ends it. Each pass awaits
 * one ScanLocks call and then waits 500 ms. Cancellation is checked only after that delay, so a
 * cancel request takes effect once the current scan and delay finish. Both outcomes are logged and
 * swallowed, so the returned task completes normally either way.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Core.Locks;

namespace EvdaFen.SelfServe.App.Tasks
{
    public class SampleTaskRunner : ISampleTaskRunner
    {
        private readonly ILogger _logger;
        private readonly ILockScanner _lockScanService;
        private static string ClassName => "[SampleTaskRunner]";

        public SampleTaskRunner(ILogger logger, ILockScanner lockScanService)
        {
            _logger = logger;
            _lockScanService = lockScanService;
        }

        public async Task Run(CancellationTokenSource cancellationTokenSource)
        {
            var methodId = $"{ClassName}.[Run]";

            try
            {
                _logger.LogInfo($"{methodId} Running {GetType().Name}");

                while (true)
                {
                    // The first argument is always null here. The same token source is passed on,
                    // so the scanner can see the same cancellation as this loop.
                    await _lockScanService.ScanLocks(null, cancellationTokenSource);

                    await Task.Delay(500);
                    // With a null token source the null-conditional skips the check, so the loop
                    // can only end through an exception from ScanLocks.
                    cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                }
            }
            catch (OperationCanceledException operationCancelledException)
            {
                _logger.LogInfo($"{methodId} Operation has been cancelled in {GetType().Name}: {operationCancelledException}");
            }
            catch (Exception exception)
            {
                _logger.LogError($"{methodId} Exception occurred in {GetType().Name}: {exception}");
            }
        }
    }
}
