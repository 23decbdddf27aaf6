/*
 * Describes one door of an MLock controller from BLE advertising data. The constructor renames the
 * device for doors other than 0 and passes it to Init. SetData then decodes the door's open state
 * from the manufacturer data, using a byte layout chosen by LockType. GetRandomNumber reads
 * another field from the same data, and MLockMode maps LockType onto the mode enum.
 */
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using System;
using System.Collections;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock
{
    public class LockInfoMLock : LockInfo
    {
        const int DOOR_OFFSET = 3;

        public override bool IsMLock => true;

        /// <summary>
        /// Is an MLock-controller, with door 0 being the controller itself
        /// </summary>
        public int DoorIndex { get; }

        public MLockControllerInfo MLockControllerInfo { get; }

        public LockInfoMLock(int lockIndex, 
            int addressOffset, 
            DeviceInfo deviceInfo, MLockControllerInfo mLockControllerInfo)
        {
            DoorIndex = lockIndex;
            MLockControllerInfo = mLockControllerInfo;

            // Door 0 keeps the controller's name. Other doors get a two-digit hex suffix and the
            // whole name is uppercased; for example, lockIndex 3 with addressOffset 16 gives 18,
            // which is hex 12.
            if(DoorIndex != 0)
            {
                var b = (((lockIndex - 1) + addressOffset).ToString("x2"));
                deviceInfo.Name = (deviceInfo.Name + b).ToUpper();
            }

            // Init receives deviceInfo after the rename, so the suffix is already part of the
            // name.
            Init(deviceInfo);

            SetData();          
        }

        void SetData()
        {
            switch (LockType)
            {
                case LockType.MLockMode1:
                case LockType.MLockMode3:
                case LockType.MLockMode4:
                    // One bit per door: DoorIndex 10 gives ByteCount 2, byte index 5, bitsInside 2
                    // and bitsIndex 1. BitArray counts from the least significant bit, so this
                    // reads the byte's second-lowest bit.
                    int ByteCount = Convert.ToInt32(Math.Ceiling(DoorIndex / 8.0));
                    var doorBits = new BitArray(new[] { DeviceInfo.ManufacturerData[ByteCount + DOOR_OFFSET] });
                    var bitsInside = DoorIndex - (ByteCount - 1) * 8;
                    var bitsIndex = bitsInside - 1;
                    LockOpen = doorBits[bitsIndex];
                    break;

                case LockType.MLockMode2:
                    // One byte per door, stored as CustomData; the open state is a flag bit within
                    // that byte.
                    byte b = DeviceInfo.ManufacturerData[DoorIndex + DOOR_OFFSET];
                    CustomData = new[] { b };
                    LockOpen = (b & Consts.FLAG_LOCK_OPEN) == Consts.FLAG_LOCK_OPEN;
                    break;

                case LockType.MLockMode5:
                    // The door counts as open when its number appears anywhere in bytes 4 to 19;
                    // mode 6 checks only bytes 4 to 9.
                    var bytes2 = DeviceInfo.ManufacturerData.Skip(4).Take(16);
                    LockOpen = bytes2.Contains((byte)DoorIndex);
                    break;

                case LockType.MLockMode6:
                    var bytes1 = DeviceInfo.ManufacturerData.Skip(4).Take(6);
                    LockOpen = bytes1.Contains((byte)DoorIndex);
                    break;
            }
        }

        /// <summary>
        /// some modes return customdata
        /// </summary>
        public void SetCustomData(byte[] data)
        {
            CustomData = data;
        }

        public byte[] GetRandomNumber()
        {
            if (LockCapabilities
                .Contains(Locks.Capabilities.LockCapabilities.RandomNumberInAdvertisingData))
            {
                return DeviceInfo.ManufacturerData
                    .Skip(10)
                    .Take(10)
                    .ToArray();
            }
            // Null without the capability; otherwise up to ten bytes starting at index 10.
            return null;
        }

        public MLockMode MLockMode
        {
            get
            {
                switch (LockType)
                {
                    case LockType.MLockMode1: return MLockMode.Mode1;
                    case LockType.MLockMode2: return MLockMode.Mode2;
                    case LockType.MLockMode3: return MLockMode.Mode3;
                    case LockType.MLockMode4: return MLockMode.Mode4;
                    case LockType.MLockMode5: return MLockMode.Mode5;
                    case LockType.MLockMode6: return MLockMode.Mode6;
                    default:
                        throw new Exception("Not MLOCK");
                }
            }
        }

    }


}
