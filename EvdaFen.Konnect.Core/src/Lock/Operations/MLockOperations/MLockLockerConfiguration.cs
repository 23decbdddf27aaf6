/*
 * Parses one locker's configuration record into a locker number and two latch configurations.
 */
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockLockerConfiguration
    {
        public int LockerNumber { get; }

        public MLockLatchConfiguration Latch1 { get; set; }
        public MLockLatchConfiguration Latch2 { get; set; }

        public int LockId { get; }

        public MLockLockerConfiguration(int lockId)
        {
            LockId = lockId;
        }

        /// <summary>
        /// Byte 0 is skipped, byte 1 is the locker number, bytes 2 to 7 form the first latch and
        /// bytes 8 to 13 the second. The array needs at least two bytes, and a short array gives
        /// the latch parser fewer than six bytes.
        /// </summary>
        public MLockLockerConfiguration(byte[] data, int lockId) : this(lockId)
        {
            LockerNumber = data[1];

            var firstLatch = data.Skip(2).Take(6).ToArray();
            var secondLatch = data.Skip(8).Take(6).ToArray();

            Latch1 = new MLockLatchConfiguration(lockId, firstLatch);
            Latch2 = new MLockLatchConfiguration(lockId, secondLatch);
        }
    }
}
