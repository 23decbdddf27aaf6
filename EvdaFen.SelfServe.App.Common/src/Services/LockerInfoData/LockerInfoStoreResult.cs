/*
 * Holds the outcome of looking up locker information by lock id. It keeps one list of the lock ids
 * the store had no entry for and one list of the LockerInfo records it did find.
 */
using System.Collections.Generic;
using EvdaFen.SelfServe.App.Common.Data;

namespace EvdaFen.SelfServe.App.Common.Services.LockerInfoData
{
    public class LockerInfoStoreResult
    {
        public IList<int> LockIdsNotInStore;
        public IList<LockerInfo> LockerInfosFromStore;

        /// <summary>
        /// The parameterless constructor starts both lists empty, so callers can add to them
        /// without checking for null.
        /// </summary>
        public LockerInfoStoreResult()
        {
            LockIdsNotInStore = new List<int>();
            LockerInfosFromStore = new List<LockerInfo>();
        }

        /// <summary>
        /// The given lists are stored as they are, not copied, so later changes by the caller show
        /// up here; null arguments are accepted and stored as null.
        /// </summary>
        public LockerInfoStoreResult( List<int> lockIdsNotInStore, List<LockerInfo> lockerInfosFromStore )
        {
            LockIdsNotInStore = lockIdsNotInStore;
            LockerInfosFromStore = lockerInfosFromStore;
        }
    }
}
