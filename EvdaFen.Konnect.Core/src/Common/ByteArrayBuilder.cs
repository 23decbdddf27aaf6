using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.Konnect.Core.Common
{
    /// <summary>
    /// Builds a command frame byte by byte. Append(int) adds ONE byte (the low byte of the value);
    /// the AppendInt overloads add the full width of their type, most significant byte first.
    /// </summary>
    public class ByteArrayBuilder
    {
        private readonly List<byte> bytes = new List<byte>();

        public static ByteArrayBuilder Create()
        {
            return new ByteArrayBuilder();
        }

        public ByteArrayBuilder Append(byte value)
        {
            bytes.Add(value);
            return this;
        }

        public ByteArrayBuilder Append(int value)
        {
            bytes.Add((byte)value);
            return this;
        }

        public ByteArrayBuilder Append(byte[] values)
        {
            if (values != null)
            {
                bytes.AddRange(values);
            }
            return this;
        }

        /// <summary>
        /// Four bytes, big-endian.
        /// </summary>
        public ByteArrayBuilder AppendInt(int value)
        {
            return Append(LockUtils.GetBytes(value));
        }

        /// <summary>
        /// Two bytes, big-endian.
        /// </summary>
        public ByteArrayBuilder AppendInt(short value)
        {
            return Append(LockUtils.GetBytes(value));
        }

        /// <summary>
        /// Two bytes, big-endian.
        /// </summary>
        public ByteArrayBuilder AppendInt(ushort value)
        {
            return Append(LockUtils.GetBytes(value));
        }

        /// <summary>
        /// Appends value until the frame holds length bytes; a longer frame is left as it is.
        /// </summary>
        public ByteArrayBuilder Pad(byte value, int length)
        {
            while (bytes.Count < length)
            {
                bytes.Add(value);
            }
            return this;
        }

        public byte[] Build()
        {
            return bytes.ToArray();
        }

        public byte[] ToArray()
        {
            return bytes.ToArray();
        }
    }
}
