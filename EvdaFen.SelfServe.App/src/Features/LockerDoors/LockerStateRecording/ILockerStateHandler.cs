/*
 * Accepts a known locker state, identified either by lock id or by site id with door number.
 */
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.LockerStateRecording
{
    public interface ILockerStateHandler
    {
        void HandleLockerStateKnown(int lockId, DynamicLockerState dynamicState);
        void HandleLockerStateKnown(int siteId, int doorNumber, DynamicLockerState dynamicState);
    }
}
