/*
 * Runs Bluetooth discovery for nearby locks and publishes the outcome as a LockScanCompletedResult
 * through the messaging center. ScanLocks streams every lock found within the configured duration;
 * it can stop early once all target ids are seen, and it then narrows the result to those targets.
 * ScanLock looks for one lock id and also returns it. Both methods keep the timer, cancellation
 * source and _scannedLocks in fields, so each call replaces what the last left. On any exception
 * they send a failed result instead of throwing.
 */
using Autofac;
using EvdaFen.AppLockAccess;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Locks;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Core.Locks
{
    public class LockScanner : ILockScanner
    {
        private readonly IMessagingCenter _messagingCenter;
        private readonly IAppConfiguration _appConfiguration;
        private readonly ILogger _logger;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private IAppLockDiscoveryService _appLockDiscoveryService;
        private System.Timers.Timer _doorScanTimer;
        private IList<AppLockModel> _scannedLocks;
        private CancellationTokenSource _findTaskCancellationTokenSource;

        private static string ClassName { get { return "[LockScanner]"; } }

        public LockScanner(IMessagingCenter messagingCenter,
            IAppLockDiscoveryService appLockDiscoveryService,
            IAppConfiguration appConfiguration,
            ILogger logger,
            IAnalyticsAdapter analyticsAdapter)
        {
            _messagingCenter = messagingCenter;
            _appLockDiscoveryService = appLockDiscoveryService;
            _appConfiguration = appConfiguration;
            _logger = logger;
            _analyticsAdapter = analyticsAdapter;
        }

        public async Task ScanLocks(int[] targetLockIds = null, CancellationTokenSource cancellationTokenSource = null)
        {
            var methodId = $"{ClassName}.[ScanLocks]";

            try
            {
                // A fresh discovery service is resolved from the app container on each scan. If
                // resolution throws, the instance given to the constructor stays in use.
                _appLockDiscoveryService = App.Container.Resolve<IAppLockDiscoveryService>();
            }
            catch
            {
                // Use the original 
            }

            try
            {
                _logger.LogInfo($"{methodId} - Scanning for locks");

                // The timer fires once after the total scan duration, since AutoReset is false,
                // and its Elapsed handler only stops it. It is also stopped explicitly after the
                // loop or on failure.
                _doorScanTimer = new System.Timers.Timer(_appConfiguration.DoorScanTotalDurationMilliseconds);
                _doorScanTimer.Elapsed += DoorScanTimer_Elapsed;
                _doorScanTimer.AutoReset = false;
                _doorScanTimer.Start();

                _analyticsAdapter.TrackBluetoothScanRequested(targetLockIds);

                // The int cast drops any fraction. If MillisecondsInSecond is 1000, a setting of
                // 15500 gives a 15 second scan.
                var durationSeconds = (int)(_appConfiguration.DoorScanTotalDurationMilliseconds / TimeUtils.MillisecondsInSecond);
                var scanOptions = new AppLockAccessScanOptions
                {
                    ScanDuration = durationSeconds,
                    AdaptiveScanDuration = false,
                };

                // A caller-supplied source is used as is, so the early Cancel below also cancels
                // the caller's token. Without one, a private source is created.
                _findTaskCancellationTokenSource = cancellationTokenSource ?? new CancellationTokenSource();
                var foundLocks = _appLockDiscoveryService.FindAllNearbyAppLocks(scanOptions, _findTaskCancellationTokenSource.Token);
                _scannedLocks = new List<AppLockModel>();
                var appLockLogDataList = new List<AppLockLogData>();

                // True only for a non-null, non-empty array. An empty array behaves like a plain
                // scan.
                var expressScan = targetLockIds != null && targetLockIds.Any();
                // Express scans stay Complete unless every target turns up. Plain
                // scans always report Timeout.
                var scanTerminationReason = expressScan ? ScanTerminationReason.Complete : ScanTerminationReason.Timeout;

                await foreach (var lockModel in foundLocks)
                {
                    _logger.LogVerbose($"{methodId} - Found AppLock {lockModel.Id}");
                    _scannedLocks.Add(lockModel);
                    _logger.LogDebug($"{methodId} - Found {_scannedLocks.Count} locks");

                    // Marks whether this lock was one of the requested ids. The accessibility slot
                    // is always false here, whereas LockProcessor passes its computed value.
                    var scanTarget = targetLockIds != null && targetLockIds.Any(id => id == lockModel.Id);
                    appLockLogDataList.Add(new AppLockLogData(lockModel.Id, false, lockModel.FirmwareVersionSemver, lockModel.DynamicState, lockModel.State, scanTarget));

                    // All targets are rechecked against every lock found so far. Example: with
                    // targets [4, 7], finding 4 does not end the scan. Finding 7 next sets
                    // AllTargetedLocksFound, cancels discovery and leaves the loop.
                    if (expressScan && targetLockIds.All(lockId => _scannedLocks.Select(l => l.Id).Contains(lockId)))
                    {
                        _logger.LogDebug($"{methodId} - All target locks found! Terminating scan early.");
                        scanTerminationReason = ScanTerminationReason.AllTargetedLocksFound;
                        _findTaskCancellationTokenSource.Cancel();
                        break;
                    }
                }

                _doorScanTimer.Stop();

                _analyticsAdapter.TrackBluetoothScanComplete(appLockLogDataList, scanTerminationReason);

                _logger.LogDebug($"{methodId} - Total Locks Found: {_scannedLocks.Count}");
                // The success flag is true even when no lock was found.
                var result = new LockScanCompletedResult(true, FilterScannedLocks(targetLockIds));

                _logger.LogDebug($"{methodId} Sending LockScanCompletedResult ({result.Guid}) message to be handled...");
                // Subscribers get the result under the message name "LockScanCompletedResult".
                // Failure paths use the same name.
                _messagingCenter.Send(result, nameof(LockScanCompletedResult));
            }
            catch (Exception ex)
            {
                _doorScanTimer.Stop();
                _logger.LogError($"{methodId} - Exception occurred in {nameof(LockScanner)}: {ex}");

                // A failure result carries false and a null lock list, not the locks found before
                // the exception.
                var result = new LockScanCompletedResult(false, null);

                _logger.LogDebug($"{methodId} Sending LockScanCompletedResult ({result.Guid}) message to be handled...");
                _messagingCenter.Send(result, nameof(LockScanCompletedResult));
            }
        }

        /// <summary>
        /// With target ids, it returns only the scanned locks among them, but falls back to every
        /// scanned lock when no target was found. Example: targets [4, 7] with found [2, 4, 9] give
        /// [4], while found [2, 9] give [2, 9].
        /// </summary>
        private IList<AppLockModel> FilterScannedLocks(int[] targetLockIds)
        {
            if (targetLockIds is { Length: > 0 })
            {
                var targetLocks = _scannedLocks.Where(r => targetLockIds.Contains(r.Id));
                if (!targetLocks.Any())
                {
                    return _scannedLocks;
                }

                var locksResult = targetLocks.ToList();
                return locksResult;
            }

            return _scannedLocks;
        }

        /// <summary>
        /// Unlike ScanLocks, it keeps the discovery service already held rather than resolving one
        /// from the container, and awaits a single lookup instead of a stream.
        /// </summary>
        public async Task<AppLockModel> ScanLock(int lockId, CancellationTokenSource cancellationTokenSource = null)
        {
            var methodId = $"{ClassName}.[ScanLock]";

            try
            {
                _logger.LogInfo($"{methodId} - Scanning for lock [{lockId}]");

                _doorScanTimer = new System.Timers.Timer(_appConfiguration.DoorScanTotalDurationMilliseconds);
                _doorScanTimer.Elapsed += DoorScanTimer_Elapsed;
                _doorScanTimer.AutoReset = false;
                _doorScanTimer.Start();

                _analyticsAdapter.TrackBluetoothScanRequested(lockId);

                var durationSeconds = (int)(_appConfiguration.DoorScanTotalDurationMilliseconds / TimeUtils.MillisecondsInSecond);
                _findTaskCancellationTokenSource = cancellationTokenSource ?? new CancellationTokenSource();
                var foundLock = await _appLockDiscoveryService.FindAppLock(lockId, durationSeconds, _findTaskCancellationTokenSource.Token);
                _scannedLocks = new List<AppLockModel>();
                var appLockLogDataList = new List<AppLockLogData>();

                // A missing lock is not treated as an error. The result still reports success,
                // with an empty list.
                if (foundLock == null)
                {
                    _logger.LogVerbose($"{methodId} - Failed to find AppLock with {nameof(lockId)}:{lockId}");
                }
                else
                {
                    _logger.LogVerbose($"{methodId} - Found AppLock {foundLock}");
                    _scannedLocks.Add(foundLock);
                    appLockLogDataList.Add(new AppLockLogData(foundLock.Id, false, foundLock.FirmwareVersionSemver, foundLock.DynamicState, foundLock.State, true));
                }

                _doorScanTimer.Stop();

                // Timeout is reported as the termination reason whether or not the lock was found.
                _analyticsAdapter.TrackBluetoothScanComplete(appLockLogDataList, ScanTerminationReason.Timeout);

                _logger.LogDebug($"{methodId} - Total Locks Found: {_scannedLocks.Count}");
                var result = new LockScanCompletedResult(true, _scannedLocks);

                _logger.LogDebug($"{methodId} Sending LockScanCompletedResult ({result.Guid}) message to be handled...");
                _messagingCenter.Send(result, nameof(LockScanCompletedResult));

                return foundLock;
            }
            catch (Exception ex)
            {
                _doorScanTimer.Stop();
                _logger.LogError($"{methodId} - Exception occurred in {nameof(LockScanner)}: {ex}");

                var result = new LockScanCompletedResult(false, null);

                _logger.LogDebug($"{methodId} Sending LockScanCompletedResult ({result.Guid}) message to be handled...");
                _messagingCenter.Send(result, nameof(LockScanCompletedResult));

                // Callers get null both when the lock was not found and when the scan failed. Only
                // the sent message's success flag tells these apart.
                return null;
            }
        }

        private void DoorScanTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _doorScanTimer.Stop();
        }
    }
}
