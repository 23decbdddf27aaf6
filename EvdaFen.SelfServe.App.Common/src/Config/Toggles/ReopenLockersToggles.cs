/*
 * Holds switches for the reopen-lockers flow, each a boolean kept in a MonkeyCache barrel under a
 * key built from this class's full name and the property name. There is no settings gate here:
 * outside Production, UseControlToggles is just its stored value, and each other flag is true only
 * when UseControlToggles and its own stored value are both true. Setters write with a five-day
 * expiry in any mode.
 */
using EvdaFen.SelfServe.App.Common.Services;
using System;
using System.Text;
using Barrel = MonkeyCache.IBarrel;

namespace EvdaFen.SelfServe.App.Common.Config.Toggles
{
    public class ReopenLockersToggles : IReopenLockersToggles
    {
        private readonly Barrel _barrel;
        private readonly IAppModeService _appModeService;
        private readonly TimeSpan _cacheTimeSpan;
        /// <summary>
        /// Keys differ from those of the other toggle classes even for shared flag names such as
        /// DoorStillOpen, because the prefix is this type's full name.
        /// </summary>
        private readonly string CacheKeyPrefix = typeof(ReopenLockersToggles).FullName + "_";

        public ReopenLockersToggles(Barrel barrel, IAppModeService appModeService)
        {
            _barrel = barrel;
            _cacheTimeSpan = TimeSpan.FromDays(5);
            _appModeService = appModeService;
        }

        public bool UseControlToggles
        {
            get
            {
                // Production always answers false here, which in turn forces every flag below to
                // false.
                if (_appModeService.GetMode() == AppMode.Production)
                    return false;

                return _barrel.Get<bool>(CacheKeyPrefix + nameof(UseControlToggles));
            }
            // Storing false disables all flags at once while keeping their own stored values for
            // the next time this is set to true.
            set => this._barrel.Add(CacheKeyPrefix + nameof(UseControlToggles), value, this._cacheTimeSpan);
        }

        public bool BluetoothAvailable
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(BluetoothAvailable));
            set => this._barrel.Add(CacheKeyPrefix + nameof(BluetoothAvailable), value, this._cacheTimeSpan);
        }

        public bool ErrorWhileScanning
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(ErrorWhileScanning));
            set => this._barrel.Add(CacheKeyPrefix + nameof(ErrorWhileScanning), value, this._cacheTimeSpan);
        }

        public bool AnyLocksFound
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(AnyLocksFound));
            set => this._barrel.Add(CacheKeyPrefix + nameof(AnyLocksFound), value, this._cacheTimeSpan);
        }

        /// <summary>
        /// Like the others it reports only what was stored; nothing in this class inspects actual
        /// locks.
        /// </summary>
        public bool DynamicLocksFound
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(DynamicLocksFound));
            set => this._barrel.Add(CacheKeyPrefix + nameof(DynamicLocksFound), value, this._cacheTimeSpan);
        }

        public bool ErrorOpeningLocker
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(ErrorOpeningLocker));
            set => this._barrel.Add(CacheKeyPrefix + nameof(ErrorOpeningLocker), value, this._cacheTimeSpan);
        }

        public bool AnyLockersReopened
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(AnyLockersReopened));
            set => this._barrel.Add(CacheKeyPrefix + nameof(AnyLockersReopened), value, this._cacheTimeSpan);
        }

        public bool DoorStillOpen
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(DoorStillOpen));
            set => this._barrel.Add(CacheKeyPrefix + nameof(DoorStillOpen), value, this._cacheTimeSpan);
        }

        /// <summary>
        /// Evaluates each getter in turn, so UseControlToggles is read once per flag line.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"ReopenDoorsToggles:");
            sb.AppendLine($"{nameof(UseControlToggles)} = [{UseControlToggles}]");
            sb.AppendLine($"{nameof(BluetoothAvailable)} = [{BluetoothAvailable}]");
            sb.AppendLine($"{nameof(ErrorWhileScanning)} = [{ErrorWhileScanning}]");
            sb.AppendLine($"{nameof(AnyLocksFound)} = [{AnyLocksFound}]");
            sb.AppendLine($"{nameof(DynamicLocksFound)} = [{DynamicLocksFound}]");
            sb.AppendLine($"{nameof(ErrorOpeningLocker)} = [{ErrorOpeningLocker}]");
            sb.AppendLine($"{nameof(AnyLockersReopened)} = [{AnyLockersReopened}]");
            sb.AppendLine($"{nameof(DoorStillOpen)} = [{DoorStillOpen}]");
            return sb.ToString();
        }
    }
}
