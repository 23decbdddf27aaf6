using System.Threading;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;

namespace EvdaFen.SelfServe.App.Core.Locks
{
    /// <summary>
    /// Runs Bluetooth scans; each outcome is also sent as a LockScanCompletedResult message.
    /// </summary>
    public interface ILockScanner
    {
        Task ScanLocks(int[] targetLockIds = null, CancellationTokenSource cancellationTokenSource = null);

        /// <summary>
        /// Null when the lock was not found or the scan failed.
        /// </summary>
        Task<AppLockModel> ScanLock(int lockId, CancellationTokenSource cancellationTokenSource = null);
    }
}
