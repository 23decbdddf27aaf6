/*
 * Finds other locker banks for a field company id that may be null. One overload compares all site
 * locks with the scanned locks; the other works from an AppLocks scan and a returns flow id.
 */
using System.Collections.Generic;
using EvdaFen.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IOtherLockerBanksService
    {
        List<LockerBank> ReturnOtherLockerBanks(List<LockerInfo> allLocksAtSites, List<IAppLockModel> locksFromScan, int? fieldCompanyId);
        List<LockerBank> ReturnOtherLockerBanksWithoutLockerActivity(AppLocks locksFromScan, System.Guid returnsFlowId, int? fieldCompanyId);
    }
}
