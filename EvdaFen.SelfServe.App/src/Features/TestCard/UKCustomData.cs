using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    /// <summary>
    /// The dynamic locker byte of a lock's custom data as the test card reads and writes it. It
    /// keeps the app's layout (<see cref="DynamicCustomData"/>): the state in bits 1-4, the door
    /// size in bits 5-6 and the group in bit 7, so a group above 1 is kept as its lowest bit.
    /// </summary>
    public class UKCustomData : CustomData
    {
        public DynamicState DynamicState { get; set; }

        public DoorSize DoorSize { get; set; }

        public short GroupId { get; set; }

        public override void Set(byte[] data)
        {
            var dynamicCustomData = new DynamicCustomData(data);
            DynamicState = (DynamicState)(int)dynamicCustomData.DynamicState;
            DoorSize = (DoorSize)(int)dynamicCustomData.DoorSize;
            GroupId = dynamicCustomData.GroupId;
        }

        public override byte[] GetData()
        {
            return AsDynamicCustomData().GetData();
        }

        public override byte[] GetMask()
        {
            return AsDynamicCustomData().GetMask();
        }

        public override string ToString()
        {
            return $"{DynamicState} {DoorSize} group {GroupId}";
        }

        private DynamicCustomData AsDynamicCustomData()
        {
            return new DynamicCustomData
            {
                DynamicState = (DynamicLockerState)(int)DynamicState,
                DoorSize = (EvdaFen.AppLockAccess.DoorSize)(int)DoorSize,
                GroupId = GroupId
            };
        }
    }
}
