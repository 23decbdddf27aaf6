/*
 * Finds nearby app locks. It can stream the locks it finds during a scan whose length is given in
 * seconds (ten by default) or set by scan options. It can also return a single lock by its id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvdaFen.AppLockAccess
{
    public interface IAppLockDiscoveryService
    {
        IAsyncEnumerable<AppLockModel> FindAllNearbyAppLocks(int scanDurationInSeconds = 10, CancellationToken cancellationToken = default);

        IAsyncEnumerable<AppLockModel> FindAllNearbyAppLocks(AppLockAccessScanOptions scanOptions, CancellationToken cancellationToken = default);

        Task<AppLockModel> FindAppLock(int LockId, int scanDurationInSeconds = 10, CancellationToken cancellationToken = default);
    }
}
