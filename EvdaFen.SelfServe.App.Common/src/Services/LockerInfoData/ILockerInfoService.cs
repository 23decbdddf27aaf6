/*
 * Retrieves locker information by site and field user, or by lock ids, using async calls governed
 * by an access strategy, plus a synchronous read of cached lockers.
 */
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Common.Services.LockerInfoData
{
    public interface ILockerInfoService
    {
        /// <summary>
        /// Both siteId and fieldUserId are nullable, so either filter may be omitted. The strategy
        /// defaults to Standard and tokenName to "UserToken".
        /// </summary>
        Task<IEnumerable<LockerInfo>> GetLockerInfosAsync(
                                        int? siteId,
                                        int? fieldUserId,
                                        AccessStrategy refreshStrategy = AccessStrategy.Standard,
                                        string tokenName = "UserToken");

        Task<IEnumerable<LockerInfo>> GetLockerInfosAsync(IList<int> lockIds, AccessStrategy accessStrategy = AccessStrategy.Standard);

        /// <summary>
        /// Synchronous and takes no access strategy, unlike the async lookups; it takes a List
        /// rather than an IList.
        /// </summary>
        IEnumerable<LockerInfo> GetCachedLockers(List<int> lockIds);

        Task<IEnumerable<LockerInfo>> GetLockerInfosAtSitesAsync(IList<int> lockIds);
    }
}
