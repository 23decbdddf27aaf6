using System.Collections.Generic;

namespace EvdaFen.Konnect.Testing.Locks
{
    /// <summary>
    /// What a simulated lock holds inside: its keys (hex text) and its custom data.
    /// </summary>
    public class TestAppLockDeviceSettings : TestBleDeviceSettings
    {
        /// <summary>
        /// The master key, which signs in and which a key change replaces.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Decrypts the keys sent by a key change or an added secondary key.
        /// </summary>
        public string EncryptionKey { get; set; }

        public byte[] CustomData { get; set; }

        /// <summary>
        /// Keyed by slot (1 to 8).
        /// </summary>
        public Dictionary<int, SecondaryKey> SecondaryKeys { get; } = new Dictionary<int, SecondaryKey>();
    }
}
