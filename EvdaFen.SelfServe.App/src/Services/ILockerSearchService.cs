/*
 * Checks site data for scanned locks and narrows a lock list to potential lockers. It also lists
 * locker banks with available doors not seen in the scan, for a given flow id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;

namespace EvdaFen.SelfServe.App.Services
{
    public interface ILockerSearchService
    {
        Task<bool> CheckSiteData(AppLocks locks);
        Task<IList<IAppLockModel>> GetPotentialLockers(IList<IAppLockModel> locks);
        IList<LockerBank> CheckAvailableDoorsAtSiteNotFoundInScan(AppLocks locks, System.Guid flowId);
    }
}
