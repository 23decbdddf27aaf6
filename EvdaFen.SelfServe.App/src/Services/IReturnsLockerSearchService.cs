/*
 * Search steps for returns: connectivity and site-data checks, valid doors, and a check for
 * available doors missing from the scan. None takes arguments, so their inputs come from state
 * held by the implementation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IReturnsLockerSearchService
    {
        bool CheckConnectivity();
        Task<bool> CheckSiteData();
        Task<IList<IAppLockModel>> GetValidDoors();
        bool CheckAvailableDoorsAtSiteNotFoundInScan();
    }
}
