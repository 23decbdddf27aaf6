/*
 * CustomData subclasses supply a value and a bit mask, and GetData(original) copies only the
 * masked bits of that value onto an existing byte array. ClearCustomData supplies zeros under an
 * all-ones mask, so it clears every byte it covers.
 */
using EvdaFen.Konnect.Core.Common;
using System;
using System.Collections;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock
{
    public abstract class CustomData
    {
        public abstract void Set(byte[] data);
        public abstract byte[] GetData();
        public abstract byte[] GetMask();
        public int Length => GetData().Length;
        /// <summary>
        /// An empty mask returns null, and an empty original returns the value unchanged.
        /// </summary>
        public byte[] GetData(byte[] originalData)
        {
            var mask = GetMask();
            if (mask == null || mask.Length == 0)
            {
                return null;
            }

            var data = GetData();
            if (originalData == null || originalData.Length == 0)
            {
                return data;
            }

            // BitArray numbers bits from the lowest bit of byte 0. For example, original 0xA0,
            // value 0x0F and mask 0x0F merge to 0xAF. Only bits within the shorter of value and
            // original are touched, and the result keeps the original's length.
            var maskArray = new BitArray(mask);
            var originalArray = new BitArray(originalData);
            var dataArray = new BitArray(data);
            var max = Math.Min(dataArray.Length, originalArray.Length);
            for (int i = 0; i < max; i++)
            {
                if (maskArray[i])
                {
                    originalArray[i] = dataArray[i];
                }
            }

            return originalArray.ToArray();
        }
    }

    public class ClearCustomData : CustomData
    {
        private readonly int customDataLength;

        public ClearCustomData(int customDataLength = 1)
        {
            this.customDataLength = customDataLength;
        }

        public override byte[] GetData()
        {
            return Enumerable.Range(0, customDataLength).Select(x => (byte)0).ToArray();
        }

        public override byte[] GetMask()
        {
            return Enumerable.Range(0, customDataLength).Select(x => (byte)0xFF).ToArray();
        }

        public override void Set(byte[] data)
        {
            throw new NotSupportedException();
        }
    }
}
