/*
 * Carries a lock's id, key string, optional custom bytes and secondary keys mapped by integer, for
 * test doors.
 */
using System.Collections.Generic;

namespace EvdaFen.Konnect.Testing.Locks
{
    public class MLockDoorData
    {
        public int LockId { get; set; }
        public string Key { get; set; }
        public byte[] CustomData { get; set; }

        /// <summary>
        /// Starts empty, so entries can be added without a null check.
        /// </summary>
        public Dictionary<int, SecondaryKey> SecondaryKeys { get; set; } =
            new Dictionary<int, SecondaryKey>();
    }
}
