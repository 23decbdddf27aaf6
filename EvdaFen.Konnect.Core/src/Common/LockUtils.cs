using System;
using System.Linq;

namespace EvdaFen.Konnect.Core.Common
{
    /// <summary>
    /// Byte conversions of the lock protocol. Numbers travel big-endian (most significant byte
    /// first); keys and ids travel as hex text turned into bytes.
    /// </summary>
    public static class LockUtils
    {
        public static byte[] GetBytes(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        public static byte[] GetBytes(short value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        public static byte[] GetBytes(ushort value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// Hex text, two characters per byte: "0A1F" gives 0x0A, 0x1F.
        /// </summary>
        public static byte[] GetBytes(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2)
                .Select(x => Convert.ToByte(hex.Substring(x * 2, 2), 16))
                .ToArray();
        }

        /// <summary>
        /// Four bytes from offset, big-endian.
        /// </summary>
        public static int GetInt(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        public static DateTimeOffset GetDateTime(int unixTime)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixTime);
        }

        /// <summary>
        /// Upper-case hex with no separators.
        /// </summary>
        public static string AsHexString(byte[] data)
        {
            return BitConverter.ToString(data ?? new byte[0]).Replace("-", string.Empty);
        }
    }
}
