/*
 * Holds switches for the returns flow in a MonkeyCache barrel, with ReturnsTogglesOff as a variant
 * that reports both master switches off. In Production ReturnsEnhancementsOn is forced true and
 * UseControlToggles forced false; elsewhere both come from the barrel, and UseControlToggles also
 * requires ReturnsEnhancementsOn. The boolean flags are gated by UseControlToggles, but LocksFound
 * is not.
 */
using EvdaFen.SelfServe.App.Common.Services;
using System;

namespace EvdaFen.SelfServe.App.Common.Config.Toggles
{
    public class ReturnsToggles : IReturnsToggles
    {
        private readonly MonkeyCache.IBarrel _barrel;
        private readonly IAppModeService _appModeService;
        private readonly TimeSpan _cacheTimeSpan;
        private readonly string CacheKeyPrefix = typeof(ReturnsToggles).FullName + "_";

        public ReturnsToggles(MonkeyCache.IBarrel barrel, IAppModeService appModeService)
        {
            _barrel = barrel;
            _cacheTimeSpan = TimeSpan.FromDays(5);
            _appModeService = appModeService;
        }

        public bool ReturnsEnhancementsOn
        {
            get
            {
                // The reverse of the control-toggle rule: enhancements are on in Production
                // whatever was stored.
                if (_appModeService.GetMode() == AppMode.Production)
                    return true;

                return _barrel.Get<bool>(CacheKeyPrefix + nameof(ReturnsEnhancementsOn));
            }

            set => this._barrel.Add(CacheKeyPrefix + nameof(ReturnsEnhancementsOn), value, this._cacheTimeSpan);
        }

        public bool UseControlToggles
        {
            get
            {
                if (_appModeService.GetMode() == AppMode.Production)
                    return false;

                // Example outside Production: stored ReturnsEnhancementsOn false and stored
                // UseControlToggles true gives false, so Connected and the other flags read false
                // too.
                return ReturnsEnhancementsOn && _barrel.Get<bool>(CacheKeyPrefix + nameof(UseControlToggles));
            }
            set => this._barrel.Add(CacheKeyPrefix + nameof(UseControlToggles), value, this._cacheTimeSpan);
        }

        public LocksFoundResult LocksFound
        {
            // Not gated by mode or UseControlToggles, so a stored result is returned even in
            // Production.
            get => _barrel.Get<LocksFoundResult>(CacheKeyPrefix + nameof(LocksFound));
            set => this._barrel.Add(CacheKeyPrefix + nameof(LocksFound), value, this._cacheTimeSpan);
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

        public bool ValidDoor
        {
            get => UseControlToggles && _barrel.Get<bool>(CacheKeyPrefix + nameof(ValidDoor));
            set => this._barrel.Add(CacheKeyPrefix + nameof(ValidDoor), value, this._cacheTimeSpan);
        }
    }

    public partial class ReturnsTogglesOff : IReturnsToggles
    {
        /// <summary>
        /// Both getters are fixed at false and the setters discard the value, so unlike
        /// ReturnsToggles in Production this reports the enhancements off.
        /// </summary>
        public bool ReturnsEnhancementsOn { get => false; set { } }
        public bool UseControlToggles { get => false; set { } }
    }
}
