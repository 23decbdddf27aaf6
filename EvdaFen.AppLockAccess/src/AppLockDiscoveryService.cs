using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// Finds app locks nearby. Each scan runs on a new lock manager over the adapter the resolver
    /// gives at that moment (the phone's radio, or the lock simulator), and the locks it finds keep
    /// that manager for their operations.
    /// </summary>
    public class AppLockDiscoveryService : IAppLockDiscoveryService
    {
        private static readonly string TAG = typeof(AppLockDiscoveryService).Name;

        private readonly IBleAdapterResolver bleAdapterResolver;
        private readonly IBleScanningPrerequisites bleScanningPrerequisites;
        private readonly ILog logger;
        private readonly IDevice device;
        private readonly EventManager eventManager;

        public AppLockDiscoveryService(IBleAdapterResolver bleAdapterResolver, IBleScanningPrerequisites bleScanningPrerequisites, ILog logger, IDevice device, EventManager eventManager)
        {
            this.bleAdapterResolver = bleAdapterResolver;
            this.bleScanningPrerequisites = bleScanningPrerequisites;
            this.logger = logger;
            this.device = device;
            this.eventManager = eventManager;
        }

        public IAsyncEnumerable<AppLockModel> FindAllNearbyAppLocks(int scanDurationInSeconds = 10, CancellationToken cancellationToken = default)
        {
            return FindAllNearbyAppLocks(new AppLockAccessScanOptions { ScanDuration = scanDurationInSeconds }, cancellationToken);
        }

        /// <summary>
        /// Yields each lock as it is found and ends when the scan stops or the token is cancelled,
        /// which also stops the scan.
        /// </summary>
        public IAsyncEnumerable<AppLockModel> FindAllNearbyAppLocks(AppLockAccessScanOptions scanOptions, CancellationToken cancellationToken = default)
        {
            return Scan(new LockScanOptions
            {
                ScanDuration = scanOptions.ScanDuration,
                AdaptiveScanDuration = scanOptions.AdaptiveScanDuration
            }, cancellationToken);
        }

        /// <summary>
        /// Null when the lock is not found within the scan.
        /// </summary>
        public async Task<AppLockModel> FindAppLock(int LockId, int scanDurationInSeconds = 10, CancellationToken cancellationToken = default)
        {
            var options = new LockScanOptions
            {
                ScanDuration = scanDurationInSeconds,
                LockIds = new[] { LockId }
            };

            await foreach (var appLock in Scan(options, cancellationToken))
            {
                if (appLock.Id == LockId)
                {
                    return appLock;
                }
            }

            return null;
        }

        private async IAsyncEnumerable<AppLockModel> Scan(LockScanOptions lockScanOptions, [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            bleScanningPrerequisites?.EnsureAllPrerequisitesAreMet();

            var bleAdapter = bleAdapterResolver.Resolve();
            if (bleAdapter == null || !await bleAdapter.WaitForBle(5))
            {
                throw new BluetoothNotAvailableException();
            }

            var lockManager = new LockManagerEventWrapper(logger, device, bleAdapter, eventManager);
            var found = Channel.CreateUnbounded<LockInfo>();
            lockManager.OnLockFound += (sender, e) => found.Writer.TryWrite(e.LockInfo);
            lockManager.OnStopScan += (sender, e) => found.Writer.TryComplete();

            logger?.Debug(TAG, $"Scanning for app locks, {lockScanOptions.ScanDuration}s");
            lockManager.StartScan(lockScanOptions);
            try
            {
                while (await WaitToRead(found.Reader, cancellationToken))
                {
                    while (found.Reader.TryRead(out var lockInfo))
                    {
                        yield return new AppLockModel(lockInfo, lockManager, logger);
                    }
                }
            }
            finally
            {
                // Ending early (a break, the lock asked for found, cancellation) stops the scan.
                lockManager.StopScan();
            }
        }

        private static async Task<bool> WaitToRead(ChannelReader<LockInfo> reader, CancellationToken cancellationToken)
        {
            try
            {
                return await reader.WaitToReadAsync(cancellationToken);
            }
            catch (System.OperationCanceledException)
            {
                return false;
            }
        }
    }
}
