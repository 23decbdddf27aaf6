using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Testing.Locks
{
    /// <summary>
    /// Sets up one simulated lock for TestBleAdapter.AddLock. The lock advertises its id in hex as
    /// its name; a Peacock type gives a TestPeacockLock, the EleLock2 family a TestEleLock2.
    /// </summary>
    public class LockBuilder
    {
        private readonly ILog logger;
        private readonly IBleAdapter bleAdapter;
        private readonly int lockId;
        private readonly TestAppLockDeviceSettings settings = new TestAppLockDeviceSettings();

        public LockBuilder(ILog logger, IBleAdapter bleAdapter, int lockId)
        {
            this.logger = logger;
            this.bleAdapter = bleAdapter;
            this.lockId = lockId;
        }

        /// <summary>
        /// Each builder call overwrites any earlier value for that setting and returns this for
        /// chaining.
        /// </summary>
        public LockBuilder AsLockType(LockType lockType)
        {
            settings.LockType = lockType;
            return this;
        }

        public LockBuilder WithKey(string key)
        {
            settings.Key = key;
            return this;
        }

        public LockBuilder WithEncryptionKey(string encryptionKey)
        {
            settings.EncryptionKey = encryptionKey;
            return this;
        }

        public LockBuilder WithCloseAfter(int seconds)
        {
            settings.CloseAfter = seconds;
            return this;
        }

        public LockBuilder WithInitiallyOpenState(bool isOpen)
        {
            settings.InitiallyOpen = isOpen;
            return this;
        }

        public LockBuilder WithCustomData(byte[] customData)
        {
            settings.CustomData = customData;
            return this;
        }

        /// <summary>
        /// Setting the same slot again replaces the earlier key.
        /// </summary>
        public LockBuilder WithSecondaryKey(int slot, SecondaryKey secondaryKey)
        {
            settings.SecondaryKeys[slot] = secondaryKey;
            return this;
        }

        public TestAppLock Build()
        {
            // The lock id is written in upper-case hex without padding, e.g. 4660 gives "1234" and
            // -1 gives "FFFFFFFF".
            var name = lockId.ToString("X");
            // Every lock type other than Peacock builds a TestEleLock2.
            if (settings.LockType == LockType.Peacock)
            {
                return new TestPeacockLock(logger, bleAdapter, name, settings);
            }

            return new TestEleLock2(logger, bleAdapter, name, settings);
        }
    }
}
