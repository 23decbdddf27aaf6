/*
 * Describes one latch of a locker: its lock, latch number, optional node serial number and whether
 * a node is assigned. The byte constructor parses a slice cut by MLockLockerConfiguration.
 */
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockLatchConfiguration
    {
        public int LockId { get; }

        public int LatchNumber { get; }

        public string NodeSerialNumber { get; }

        public bool IsAssigned { get; }

        /// <summary>
        /// Latch 1 counts as primary; a latch built with the plain constructor has LatchNumber 0
        /// and so is not primary.
        /// </summary>
        public bool IsPrimary => LatchNumber == 1;

        public MLockLatchConfiguration(int lockId, string serialNumber = null)
        {
            LockId = lockId;
            NodeSerialNumber = serialNumber;
        }

        /// <summary>
        /// Reads the latch number byte, then an int serial, then an assigned flag that is true only
        /// for a byte value of 1. A serial of 0 or below leaves NodeSerialNumber null; otherwise it
        /// becomes uppercase hex padded to at least four digits, so 255 gives "00FF" and 74565
        /// gives "12345".
        /// </summary>
        public MLockLatchConfiguration(int lockId, byte[] data) : this(lockId)
        {
            var reader = new ByteArrayReader(data);
            {
                LatchNumber = reader.Read();
                var seralNumber = reader.ReadInt();
                IsAssigned = reader.Read() == 1;

                if (seralNumber > 0)
                {
                    NodeSerialNumber = seralNumber.ToString("X4");
                }
            }
        }
    }
}
