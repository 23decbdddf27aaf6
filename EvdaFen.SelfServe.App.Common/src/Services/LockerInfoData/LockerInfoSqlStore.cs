namespace EvdaFen.SelfServe.App.Common.Services.LockerInfoData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EvdaFen.SelfServe.App.Common.Data;
    using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
    using EvdaFen.SelfServe.App.Common.Logging;

    /// <summary>
    /// Persists locker infos using SQL. A locker info stays valid until its ExpiryDateTimeUtc.
    /// </summary>
    public class LockerInfoSqlStore : BaseSQLiteStore<LockerInfo>, ILockerInfoStore
    {
        private static string ClassName => "[LockerInfoSqlStore]";

        public LockerInfoSqlStore(ILogger logger, ISQLiteConnectionWrapper connection)
            : base(logger, connection)
        {
        }

        public void Store(int? fieldUserId, int siteId, int doorConfigurationId, int lockId, int? doorNumber, string siteName, string siteExternalId)
        {
            Store(new LockerInfo(fieldUserId, siteId, doorConfigurationId, lockId, doorNumber, siteName, siteExternalId, default));
        }

        public LockerInfo GetLockerInfoForLock(int lockId)
        {
            return Connection.Table<LockerInfo>().Where(x => x.LockId == lockId).FirstOrDefault();
        }

        /// <summary>
        /// Every stored row for the given locks, and the lock ids that have none.
        /// </summary>
        public LockerInfoStoreResult GetLockerInfosForLocks(IList<int> lockIds)
        {
            var methodId = ClassName + ".[GetLockerInfosForLocks]";

            var ids = lockIds.ToList();
            var found = Connection.Table<LockerInfo>().Where(x => ids.Contains(x.LockId)).ToList();
            var notFound = ids.Where(id => found.All(x => x.LockId != id)).ToList();

            Logger.LogVerbose($"{methodId} [{found.Count}] found, [{notFound.Count}] not in store");
            return new LockerInfoStoreResult(notFound, found);
        }

        public IList<LockerInfo> GetLockerInfosForSite(int siteId)
        {
            return Connection.Table<LockerInfo>().Where(x => x.SiteId == siteId).ToList();
        }

        public IList<LockerInfo> GetLockerInfosForFieldUser(int fieldUserId)
        {
            return Connection.Table<LockerInfo>().Where(x => x.FieldUserId == fieldUserId).ToList();
        }

        public void RemoveLockerInfoForLock(int lockId)
        {
            Connection.Table<LockerInfo>().Delete(x => x.LockId == lockId);
        }

        public void RemoveLockerInfosForLocks(IList<int> lockIds)
        {
            var ids = lockIds.ToList();
            Connection.Table<LockerInfo>().Delete(x => ids.Contains(x.LockId));
        }

        public void RemoveLockerInfosForSite(int siteId)
        {
            Connection.Table<LockerInfo>().Delete(x => x.SiteId == siteId);
        }

        public void RemoveLockerInfosForFieldUser(int fieldUserId)
        {
            Connection.Table<LockerInfo>().Delete(x => x.FieldUserId == fieldUserId);
        }

        /// <summary>
        /// True when the site has stored lockers and none of them has expired.
        /// </summary>
        public bool LockerInfosForSiteAreValid(int siteId)
        {
            var lockerInfos = GetLockerInfosForSite(siteId);
            return lockerInfos.Any() && lockerInfos.All(x => !x.HasExpired);
        }

        /// <summary>
        /// True when every given lock has a stored locker that has not expired; no locks at all
        /// counts as valid.
        /// </summary>
        public bool LockerInfosForLocksAreValid(IList<int> lockIds)
        {
            var stored = GetLockerInfosForLocks(lockIds);
            return !stored.LockIdsNotInStore.Any() && stored.LockerInfosFromStore.All(x => !x.HasExpired);
        }
    }
}
