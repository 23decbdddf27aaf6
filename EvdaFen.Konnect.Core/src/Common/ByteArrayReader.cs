namespace EvdaFen.Konnect.Core.Common
{
    /// <summary>
    /// Reads a reply frame front to back with the same byte order ByteArrayBuilder writes.
    /// </summary>
    public class ByteArrayReader
    {
        private readonly byte[] data;

        private int Position;

        public ByteArrayReader(byte[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// One byte.
        /// </summary>
        public byte Read()
        {
            return data[Position++];
        }

        /// <summary>
        /// Four bytes, big-endian.
        /// </summary>
        public int ReadInt()
        {
            var value = LockUtils.GetInt(data, Position);
            Position += 4;
            return value;
        }
    }
}
