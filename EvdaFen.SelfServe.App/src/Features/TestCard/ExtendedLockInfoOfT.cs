using System.ComponentModel;
using EvdaFen.Konnect.Core.Lock;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    /// <summary>
    /// A lock the test card has found, with the keys held for it and its custom data read as T.
    /// Keys is null when no key store knows the lock. Replacing LockInfo (a newer advert)
    /// refreshes every bound value.
    /// </summary>
    public class ExtendedLockInfo<T> : ModelBase, INotifyPropertyChanged where T : CustomData, new()
    {
        private LockInfo lockInfo;
        private bool isOnLine = true;

        public ExtendedLockInfo(LockInfo lockInfo, Keys keys)
        {
            this.lockInfo = lockInfo;
            Keys = keys;
        }

        public Keys Keys { get; }

        public LockInfo LockInfo
        {
            get => lockInfo;
            set
            {
                lockInfo = value;
                OnPropertyChanged(string.Empty);
            }
        }

        public int Id => LockInfo.Id;

        /// <summary>
        /// The lock id, followed by the alias from its keys when there is one.
        /// </summary>
        public string Identifier => string.IsNullOrWhiteSpace(Keys?.Alias) ? $"{Id}" : $"{Id} ({Keys.Alias})";

        public T CustomData
        {
            get
            {
                var customData = new T();
                customData.Set(LockInfo.CustomData);
                return customData;
            }
        }

        public bool IsOnLine
        {
            get => isOnLine;
            set
            {
                isOnLine = value;
                OnPropertyChanged(string.Empty);
            }
        }

        public bool IsOffLine => !IsOnLine;

        public bool IsBootloaderMode => LockInfo.IsBootloaderMode;

        public bool IsNotBootloaderMode => !IsBootloaderMode;

        public bool ShowDetails => IsOnLine && IsNotBootloaderMode;

        public string BatteryUnderLoad => GetBatteryInfo(LockInfo.BatteryUnderLoad);

        public string BatteryOffLoad => GetBatteryInfo(LockInfo.BatteryOffLoad);

        public bool MLockUnConfigured => (LockInfo as LockInfoMLock)?.MLockControllerInfo?.IsConfigured == false;
    }
}
