/*
 * Sorts locks into categories: available for dynamic use, holding a delivery or a return, rented
 * and reachable or not, open, opening and unknown, plus the full list. The constructor starts
 * every list empty, so the Has properties return false and Summary prints zeros until callers fill
 * them. The setters are public, so a list can also be replaced with null, which the Has checks and
 * Summary both tolerate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvdaFen.AppLockAccess;

namespace EvdaFen.SelfServe.App.Common.Core.Locks
{
    public class AppLocks
    {
        public IList<IAppLockModel> AvailableForDynamic { get; set; }
        public IList<IAppLockModel> ContainsDelivery { get; set; }
        public IList<IAppLockModel> ContainsReturn { get; set; }
        /// <summary>
        /// Unlike the other lists, this one holds RentedDoorScanResult entries, which carry the
        /// door index, number and site along with the lock.
        /// </summary>
        public IList<RentedDoorScanResult> RentedAccessible { get; set; }
        public IList<IAppLockModel> RentedUnaccessible { get; set; }
        public IList<IAppLockModel> All { get; set; }

        public IList<IAppLockModel> OpenLockers { get; set; }
        public IList<IAppLockModel> OpeningLockers { get; set; }
        public IList<IAppLockModel> UnknownLockers { get; set; }

        /// <summary>
        /// HasLocks checks only All, so a lock added to a category list but not to All does not
        /// count.
        /// </summary>
        public bool HasLocks => All != null && All.Any();
        public bool HasAvailableLocks => AvailableForDynamic != null && AvailableForDynamic.Any();

        public AppLocks()
        {
            AvailableForDynamic = new List<IAppLockModel>();
            ContainsDelivery = new List<IAppLockModel>();
            ContainsReturn = new List<IAppLockModel>();
            RentedAccessible = new List<RentedDoorScanResult>();
            RentedUnaccessible = new List<IAppLockModel>();
            All = new List<IAppLockModel>();
            OpenLockers = new List<IAppLockModel>();
            OpeningLockers = new List<IAppLockModel>();
            UnknownLockers = new List<IAppLockModel>();
        }

        /// <summary>
        /// Returns one line of counts such as "[2] AvailableForDynamic, ... [5] All"; a null list
        /// prints as empty brackets because a null count formats as an empty string.
        /// </summary>
        public string Summary()
        {
            var sb = new StringBuilder();

            sb.AppendFormat("[{0}] AvailableForDynamic, ", AvailableForDynamic?.Count);
            sb.AppendFormat("[{0}] ContainsDelivery, ", ContainsDelivery?.Count);
            sb.AppendFormat("[{0}] ContainsReturn, ", ContainsReturn?.Count);
            sb.AppendFormat("[{0}] RentedAccessible, ", RentedAccessible?.Count);
            sb.AppendFormat("[{0}] RentedUnaccessible, ", RentedUnaccessible?.Count);
            sb.AppendFormat("[{0}] OpenLockers, ", OpenLockers?.Count);
            sb.AppendFormat("[{0}] OpeningLockers, ", OpeningLockers?.Count);
            sb.AppendFormat("[{0}] UnknownLockers, ", UnknownLockers?.Count);
            sb.AppendFormat("[{0}] All", All?.Count);

            return sb.ToString();
        }
    }
}
