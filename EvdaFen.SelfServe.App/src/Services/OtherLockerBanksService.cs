/*
 * Finds which other lockers at the scanned sites can be offered for a return, grouped by locker
 * bank. The flow-aware method queries SQLite directly and drops doors that already have activity
 * in this return flow or an unexpired TooSmall record. It also drops doors no larger than the
 * biggest size this flow has marked too small. The other method filters a list already in memory.
 * Both keep doors that are public or assigned to the caller's field company, then group door
 * numbers by site external id.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.SelfServe.App.Services
{
    public class OtherLockerBanksService : IOtherLockerBanksService
    {
        /// <summary>
        /// Used by the flow-aware method for both the LINQ table read and the raw SQL query; the
        /// in-memory method never touches it.
        /// </summary>
        public ISQLiteConnectionWrapper _db { get; set; }

        public OtherLockerBanksService(ISQLiteConnectionWrapper db)
        {
            _db = db;
        }

        /// <summary>
        /// Builds the candidates for the current return flow, so doors already tried in this flow
        /// and doors known to be too small are not offered again.
        /// </summary>
        public List<LockerBank> ReturnOtherLockerBanksWithoutLockerActivity(AppLocks locksFromScan,
                                                                            Guid returnsFlowId,
                                                                            int? fieldCompanyId)
        {
            // A null scan means there are no sites to search, so an empty list is returned before
            // any database work.
            if (locksFromScan == null)
            {
                return new List<LockerBank>();
            }

            // Materialised once because the ids are written straight into the SQL text to locate
            // the scanned sites.
            IEnumerable<int> locksIds = locksFromScan.All.Select(o => o.Id).ToList();

            // Codes that block a door for every flow until they expire; they are joined into the
            // SQL as integer values.
            var returnsLockerActivityCodes = new[] { ReturnsLockerActivityCode.TooSmall };

            var ctx = _db
                     .Table<ReturnsLockerActivity>()
                     .OrderByDescending(x => x.DoorSizeCategory);

            // Sorting DoorSizeCategory descending makes this the largest size this flow has marked
            // TooSmall. For example, records with sizes 2 and 4 give 4, and the query then keeps
            // only doors above 4 or with no size.
            var lastAccessedLock = ctx
                                  .FirstOrDefault(x => x.ReturnsFlowId == returnsFlowId && (int)x.ReturnsLockerActivityCode == (int)ReturnsLockerActivityCode.TooSmall &&
                                                       x.DoorSizeCategory != null);

            // Stays -1 when nothing was too small, so the size filter keeps every door with a
            // category above -1 or with none.
            var doorSizeCategory = -1;
            if (lastAccessedLock != null)
            {
                doorSizeCategory = lastAccessedLock.DoorSizeCategory.Value;
            }

            // The left join plus RLA.LockId IS NULL keeps only lockers with no matching activity:
            // none from this flow and no unexpired blocking code from any flow. The site subquery
            // widens the search from the scanned locks to every locker at their sites.
            var query = "   SELECT LI.*\n" +
                        "                              FROM LockerInfo AS LI\n" +
                        "                         LEFT JOIN ReturnsLockerActivity AS RLA\n" +
                        "                                ON LI.LockId = RLA.LockId\n" +
                        "                                AND (\n" +
                        "                                    RLA.ReturnsFlowId = ?\n" +
                        "                                    OR (\n" +
                        "                                        RLA.ReturnsLockerActivityCode IN (" + string.Join(',', returnsLockerActivityCodes.Select(x => (int)x)) + ")\n" +
                        "                                        AND RLA.ExpiryDateTimeUtc >= @minDate\n" +
                        "                                        )                                        \n" +
                        "                                    )\n" +
                        "                             WHERE LI.SiteId IN (SELECT DISTINCT SiteId FROM LockerInfo WHERE LockId IN (" + string.Join(',', locksIds) + "))" +
                        "                               AND RLA.LockId IS NULL\n" +
                        "                               AND (LI.FieldSupportDoorConfiguration = ?\n" +
                        "                                    OR ((LI.FieldSupportDoorConfiguration = ? OR LI.FieldSupportDoorConfiguration = ?)\n" +
                        "                                        AND LI.AssignedFieldCompanyId = ?))\n" +
                        "                               AND (LI.DoorSizeCategory IS NULL OR LI.DoorSizeCategory > ?)";

            // Arguments follow placeholder order: flow id, current UTC time for the expiry check,
            // the three door configurations, the field company id and the size threshold.
            var ret = _db.Query<LockerInfo>(query, returnsFlowId,
                                            DateTime.UtcNow,
                                            FieldSupportDoorConfiguration.PublicDynamic,
                                            FieldSupportDoorConfiguration.RingFencedDynamic,
                                            FieldSupportDoorConfiguration.RingFencedAllocated, fieldCompanyId, doorSizeCategory);

            // Scanned locks that hold a return or delivery, or are rented, are removed even if the
            // query returned them; accessible rentals carry their id on AppLock.
            var lockIdsNotAvailable = locksFromScan.ContainsReturn.Select(l => l.Id).Concat(locksFromScan.ContainsDelivery.Select(l => l.Id))
                                                   .Concat(locksFromScan.RentedAccessible.Select(l => l.AppLock.Id))
                                                   .Concat(locksFromScan.RentedUnaccessible.Select(l => l.Id));

            // Each site becomes one bank. Doors without a number are dropped and the rest are
            // sorted ascending, then banks are ordered by site external id.
            return ret
                  .Where(li => !lockIdsNotAvailable.Contains(li.LockId))
                  .GroupBy(li => li.SiteExternalId, o => o.DoorNumber, (siteExternalId, dn) => new LockerBank(siteExternalId.ToString(), dn.Where(o => o.HasValue)
                                                                                                                                         .Select(o => o.Value)
                                                                                                                                         .OrderBy(n => n)
                                                                                                                                         .ToList()))
                  .OrderBy(lts => lts.SiteExternalId)
                  .ToList();
        }

        /// <summary>
        /// In-memory variant: every scanned lock is excluded, not only busy ones, and there is no
        /// activity or door size check. Null for either list gives an empty result.
        /// </summary>
        public List<LockerBank> ReturnOtherLockerBanks(List<LockerInfo> allLocksAtSites, List<IAppLockModel> locksFromScan, int? fieldCompanyId)
        {
            if (allLocksAtSites == null || locksFromScan == null)
            {
                return new List<LockerBank>();
            }

            return allLocksAtSites
                  .Where(li => !locksFromScan.Any(sl => sl.Id == li.LockId))
                  .Where(li => li.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.PublicDynamic ||
                               (li.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.RingFencedDynamic && li.AssignedFieldCompanyId == fieldCompanyId) ||
                               (li.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.RingFencedAllocated && li.AssignedFieldCompanyId == fieldCompanyId))
                  .GroupBy(lts => lts.SiteExternalId, o => o.DoorNumber, (siteExternalId, dn) => new LockerBank(siteExternalId.ToString(), dn.Where(o => o.HasValue)
                                                                                                                                          .Select(o => o.Value)
                                                                                                                                          .OrderBy(n => n)
                                                                                                                                          .ToList()))
                  .OrderBy(lb => lb.SiteExternalId)
                  .ToList();
        }
    }
}
