using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;

namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// The dynamic locker fields in a lock's one byte of custom data (advert byte 3). Bit 0 is the
    /// lock's own open flag and is never written; bits 1-4 hold the DynamicState (0-15), bits 5-6
    /// the DoorSize and bit 7 the GroupId (0 or 1). Example: AvailableForDynamic, Large, group 1
    /// gives 0x01 &lt;&lt; 1 | 2 &lt;&lt; 5 | 1 &lt;&lt; 7 = 0xC2.
    /// </summary>
    public class DynamicCustomData : CustomData
    {
        private const int StateShift = 1;
        private const int StateBits = 0x0F;
        private const int DoorSizeShift = 5;
        private const int DoorSizeBits = 0x03;
        private const int GroupShift = 7;
        private const int GroupBits = 0x01;
        private const byte Mask = 0xFE;

        public DynamicLockerState DynamicState { get; set; }

        public short GroupId { get; set; }

        public DoorSize DoorSize { get; set; }

        public DynamicCustomData()
        {
        }

        /// <summary>
        /// Null or empty data leaves every field at its default.
        /// </summary>
        public DynamicCustomData(byte[] data)
        {
            Set(data);
        }

        public override void Set(byte[] data)
        {
            var value = data != null && data.Length > 0 ? data[0] : 0;
            DynamicState = (DynamicLockerState)((value >> StateShift) & StateBits);
            DoorSize = (DoorSize)((value >> DoorSizeShift) & DoorSizeBits);
            GroupId = (short)((value >> GroupShift) & GroupBits);
        }

        public override byte[] GetData()
        {
            var value = (((int)DynamicState & StateBits) << StateShift)
                        | (((int)DoorSize & DoorSizeBits) << DoorSizeShift)
                        | ((GroupId & GroupBits) << GroupShift);
            return new[] { (byte)value };
        }

        /// <summary>
        /// Every bit but the open flag.
        /// </summary>
        public override byte[] GetMask()
        {
            return new[] { Mask };
        }
    }
}
