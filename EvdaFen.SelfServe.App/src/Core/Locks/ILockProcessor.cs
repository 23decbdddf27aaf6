using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Core.Locks;

namespace EvdaFen.SelfServe.App.Core.Locks
{
    /// <summary>
    /// Sorts one scan's locks into the AppLocks buckets.
    /// </summary>
    public interface ILockProcessor
    {
        Task<AppLocks> ProcessLocks(IList<AppLockModel> scannedLocks);
    }
}
