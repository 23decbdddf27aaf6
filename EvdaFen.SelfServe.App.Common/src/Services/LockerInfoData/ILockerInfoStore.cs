/*
 * SQLite store contract for locker info records keyed by lock, site and field user. Each key has a
 * read and a removal, and sites and lock sets also have a validity check.
 */
using EvdaFen.SelfServe.App.Common.Data;
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Services.LockerInfoData
{
    public interface ILockerInfoStore : IBaseSQLiteStore<LockerInfo>
    {
        /// <summary>
        /// Stores one record built from separate fields. Field user id and door number are
        /// nullable, while site, door configuration and lock ids are required.
        /// </summary>
        void Store(
            int? fieldUserId,
            int siteId,
            int doorConfigurationId,
            int lockId,
            int? doorNumber,
            string siteName,
            string siteExternalId);

        LockerInfo GetLockerInfoForLock(int lockId);

        /// <summary>
        /// Returns a LockerInfoStoreResult rather than a plain list, unlike the site and field user
        /// lookups.
        /// </summary>
        LockerInfoStoreResult GetLockerInfosForLocks(IList<int> lockIds);

        IList<LockerInfo> GetLockerInfosForSite(int siteId);

        IList<LockerInfo> GetLockerInfosForFieldUser(int fieldUserId);

        void RemoveLockerInfoForLock(int lockId);

        void RemoveLockerInfosForLocks(IList<int> lockIds);

        void RemoveLockerInfosForSite(int siteId);

        void RemoveLockerInfosForFieldUser(int fieldUserId);

        bool LockerInfosForSiteAreValid(int siteId);

        bool LockerInfosForLocksAreValid(IList<int> lockIds);
    }
}
