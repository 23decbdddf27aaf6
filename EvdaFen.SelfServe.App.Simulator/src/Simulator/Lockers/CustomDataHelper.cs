/*
 * Packs a lock's dynamic state, group id and door size into DynamicCustomData and returns its byte
 * form, which Build stores on simulated locks.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;

namespace Simulator.Lockers
{
    public static class CustomDataHelper
    {
        public static byte[] GetCustomData(DynamicLockerState dynamicLockerState, short groupId, DoorSize doorSize)
        {
            CustomData customData = new DynamicCustomData
            {
                DynamicState = dynamicLockerState,
                GroupId = groupId,
                DoorSize = doorSize
            };

            return customData.GetData();
        }
    }
}
