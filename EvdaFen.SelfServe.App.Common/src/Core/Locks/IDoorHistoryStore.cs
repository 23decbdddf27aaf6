/*
 * Records door history entries, deletes them by lock id and open mode, and lists opened return or
 * collection doors.
 */
using EvdaFen.SelfServe.App.Common.Enums;
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Core.Locks
{
    public interface IDoorHistoryStore
    {
        void Store(DoorHistory doorHistory);
        void Delete(int lockId, DoorOpenMode doorOpenMode);
        IEnumerable<DoorHistory> GetOpenedReturnDoors();
        IEnumerable<DoorHistory> GetOpenedCollectionDoors();
    }
}
