using System.Collections;
using System.Linq;

namespace EvdaFen.Konnect.Core.Common
{
    public static class Extensions
    {
        /// <summary>
        /// Bytes as decimal numbers separated by commas, e.g. "64,1,255".
        /// </summary>
        public static string ToCsv(this byte[] data)
        {
            return data == null ? string.Empty : string.Join(",", data);
        }

        /// <summary>
        /// Reads count bits from start as a number, bit start being the least significant.
        /// </summary>
        public static int GetNumber(this BitArray bits, int start, int count)
        {
            var value = 0;
            for (var i = 0; i < count; i++)
            {
                if (bits[start + i])
                {
                    value |= 1 << i;
                }
            }
            return value;
        }

        /// <summary>
        /// The first eight bits as a byte.
        /// </summary>
        public static byte ToByte(this BitArray bits)
        {
            return (byte)bits.GetNumber(0, System.Math.Min(8, bits.Length));
        }

        /// <summary>
        /// The bits packed back into bytes, eight per byte, in the order BitArray(byte[]) reads them.
        /// </summary>
        public static byte[] ToArray(this BitArray bits)
        {
            var bytes = new byte[(bits.Length + 7) / 8];
            bits.CopyTo(bytes, 0);
            return bytes;
        }
    }
}
