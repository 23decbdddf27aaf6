/*
 * Holds switches for the multi-size doors flow, stored as booleans in a MonkeyCache barrel under
 * keys prefixed with this class's full name. The MultiSizeDoorsEnhancementsOn setting is the
 * master gate: UseControlToggles is false in Production mode and otherwise true only when that
 * setting and its own stored flag are both on. Every other flag reads true only when
 * UseControlToggles is true and its own stored value is true, so closing either gate turns all of
 * them off without clearing what is stored. Setters write to the barrel in any mode.
 */
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.Core.Enums;
using MonkeyCache;
using System;
using System.Text;

namespace EvdaFen.SelfServe.App.Common.Config.Toggles
{
    public class MultiSizeDoorsToggles : IMultiSizeDoorsToggles
    {
        /// <summary>
        /// The barrel holds every flag; the settings service feeds only the master gate and the
        /// mode service only the Production check.
        /// </summary>
        private readonly IBarrel _barrel;
        private readonly IAppModeService _appModeService;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Every setter writes with this five-day expiry, counted from that write.
        /// </summary>
        private readonly TimeSpan _cacheTimeSpan;
        /// <summary>
        /// For example UseControlToggles is stored under the class's full name plus
        /// "_UseControlToggles"; the per-class prefix keeps these keys apart from the identically
        /// named flags of the other toggle classes if they use the same barrel.
        /// </summary>
        private readonly string CacheKeyPrefix = typeof(MultiSizeDoorsToggles).FullName + "_";

        public MultiSizeDoorsToggles(IBarrel barrel, IAppModeService appModeService, ISettingsService settingsService)
        {
            _barrel = barrel;
            _cacheTimeSpan = TimeSpan.FromDays(5);
            _appModeService = appModeService;
            _settingsService = settingsService;
        }

        public bool MultiSizeDoorsEnhancementsOn
        {
            get
            {
                // Read from settings rather than the barrel, with false as the fallback value; it
                // has no setter and ignores the app mode.
                bool settingValue = _settingsService.GetBoolSetting(Setting.MultiSizeDoorsEnhancementsOn, false);

                return settingValue;
            }
        }

        public bool UseControlToggles
        {
            get
            {
                // Checked before the barrel is read, so values stored while testing have no effect
                // in Production.
                if (_appModeService.GetMode() == AppMode.Production)
                    return false;

                // The && stops early: when the enhancements setting is off the barrel is not read
                // at all.
                return MultiSizeDoorsEnhancementsOn && _barrel.Get<bool>(CacheKeyPrefix + nameof(UseControlToggles));
            }
            // The write succeeds even in Production, but the getter above ignores it there.
            set => this._barrel.Add(CacheKeyPrefix + nameof(UseControlToggles), value, this._cacheTimeSpan);
        }

        /// <summary>
        /// Example: stored BluetoothAvailable true with stored UseControlToggles false gives false;
        /// each flag below follows the same pattern.
        /// </summary>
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

        public bool AvailableLocksFound
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(AvailableLocksFound));
            set => this._barrel.Add(CacheKeyPrefix + nameof(AvailableLocksFound), value, this._cacheTimeSpan);
        }

        public bool Connected
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(Connected));
            set => this._barrel.Add(CacheKeyPrefix + nameof(Connected), value, this._cacheTimeSpan);
        }

        public bool SiteDataRetrieved
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(SiteDataRetrieved));
            set => this._barrel.Add(CacheKeyPrefix + nameof(SiteDataRetrieved), value, this._cacheTimeSpan);
        }

        public bool DoorOpened
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(DoorOpened));
            set => this._barrel.Add(CacheKeyPrefix + nameof(DoorOpened), value, this._cacheTimeSpan);
        }

        public bool AvailableDoorsAtSiteNotFoundInScan
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(AvailableDoorsAtSiteNotFoundInScan));
            set => this._barrel.Add(CacheKeyPrefix + nameof(AvailableDoorsAtSiteNotFoundInScan), value, this._cacheTimeSpan);
        }

        public bool OneOrMorePotentialDoors
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(OneOrMorePotentialDoors));
            set => this._barrel.Add(CacheKeyPrefix + nameof(OneOrMorePotentialDoors), value, this._cacheTimeSpan);
        }

        public bool DoorStillOpen
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(DoorStillOpen));
            set => this._barrel.Add(CacheKeyPrefix + nameof(DoorStillOpen), value, this._cacheTimeSpan);
        }

        public bool FirstTimeDoorOpened
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(FirstTimeDoorOpened));
            set => this._barrel.Add(CacheKeyPrefix + nameof(FirstTimeDoorOpened), value, this._cacheTimeSpan);
        }

        public bool FieldCompanyVerifyEnabled
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(FieldCompanyVerifyEnabled));
            set => this._barrel.Add(CacheKeyPrefix + nameof(FieldCompanyVerifyEnabled), value, this._cacheTimeSpan);
        }

        public bool SkipConfirmForSameSizeDoors
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(SkipConfirmForSameSizeDoors));
            set => this._barrel.Add(CacheKeyPrefix + nameof(SkipConfirmForSameSizeDoors), value, this._cacheTimeSpan);
        }

        /// <summary>
        /// Each line calls its getter, so UseControlToggles (mode, setting and barrel) is
        /// re-evaluated once per flag; in Production every barrel-backed flag prints False.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"MultiSizeDoorsToggles:");
            sb.AppendLine($"{nameof(MultiSizeDoorsEnhancementsOn)} = [{MultiSizeDoorsEnhancementsOn}]");
            sb.AppendLine($"{nameof(UseControlToggles)} = [{UseControlToggles}]");
            sb.AppendLine($"{nameof(BluetoothAvailable)} = [{BluetoothAvailable}]");
            sb.AppendLine($"{nameof(ErrorWhileScanning)} = [{ErrorWhileScanning}]");
            sb.AppendLine($"{nameof(AnyLocksFound)} = [{AnyLocksFound}]");
            sb.AppendLine($"{nameof(AvailableLocksFound)} = [{AvailableLocksFound}]");
            sb.AppendLine($"{nameof(Connected)} = [{Connected}]");
            sb.AppendLine($"{nameof(SiteDataRetrieved)} = [{SiteDataRetrieved}]");
            sb.AppendLine($"{nameof(DoorOpened)} = [{DoorOpened}]");
            sb.AppendLine($"{nameof(AvailableDoorsAtSiteNotFoundInScan)} = [{AvailableDoorsAtSiteNotFoundInScan}]");
            sb.AppendLine($"{nameof(OneOrMorePotentialDoors)} = [{OneOrMorePotentialDoors}]");
            sb.AppendLine($"{nameof(DoorStillOpen)} = [{DoorStillOpen}]");
            sb.AppendLine($"{nameof(FirstTimeDoorOpened)} = [{FirstTimeDoorOpened}]");
            sb.AppendLine($"{nameof(FieldCompanyVerifyEnabled)} = [{FieldCompanyVerifyEnabled}]");
            sb.AppendLine($"{nameof(SkipConfirmForSameSizeDoors)} = [{SkipConfirmForSameSizeDoors}]");
            return sb.ToString();
        }
    }
}
