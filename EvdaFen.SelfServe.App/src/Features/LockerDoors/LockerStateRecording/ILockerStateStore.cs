/*
 * Saves locker states under either identifier form, returns all stored LockerState rows, and
 * deletes a given list of them. A caller can thus read every row and then delete the ones it
 * handled.
 */
using System.Collections.Generic;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Data;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.LockerStateRecording
{
    public interface ILockerStateStore
    {
        void SaveLockerState(int lockId, DynamicLockerState dynamicState);
        void SaveLockerState(int siteId, int doorNumber, DynamicLockerState dynamicState);
        List<LockerState> GetAllLockerStateData();
        void DeleteLockerStateData(IList<LockerState> data);
    }
}
