/*
 * Keeps developer toggles in a MonkeyCache barrel under keys prefixed with FeatureToggles_, and
 * every write lasts five days. Setters add the value with that lifetime. The two boolean toggles
 * read false when their key is missing or expired, while the other getters read the barrel with no
 * expiry check. BlockApiCalls is not stored in the barrel. It changes the configured API base URL
 * by appending or removing a blocked suffix, and reads true when that suffix is present.
 */
namespace EvdaFen.SelfServe.App.Common.Services
{
    using System;

    using MonkeyCache;

    using SelfServe.App.Common.Config;
    using SelfServe.App.Common.Data;

    public class FeatureToggles : IFeatureToggles
    {
        private readonly IBarrel _barrel;
        private readonly IAppConfiguration _appConfiguration;
        private readonly string _useBleLockSimulatorCacheKey;
        private readonly string _isRainbowModeCacheKey;
        private readonly TimeSpan _cacheTimeSpan;
        private readonly string _cacheKeyPrefix = "FeatureToggles_";

        public FeatureToggles(IBarrel barrel, IAppConfiguration appConfiguration)
        {
            _barrel = barrel;
            _appConfiguration = appConfiguration;
            // This five-day lifetime applies to every toggle written through this class.
            _cacheTimeSpan = TimeSpan.FromDays(5);
            _useBleLockSimulatorCacheKey = _cacheKeyPrefix + "UseBleLockSimulator";
            _isRainbowModeCacheKey = _cacheKeyPrefix + "IsRainbowMode";
        }

        public int BleLockSimulatorConfig
        {
            // Reads without checking existence or expiry, unlike the boolean toggles below.
            get => _barrel.Get<int>(_cacheKeyPrefix + nameof(BleLockSimulatorConfig));
            set => _barrel.Add(_cacheKeyPrefix + nameof(BleLockSimulatorConfig), value, _cacheTimeSpan);
        }

        public LockSimulatorJsonConfiguration LockSimulatorConfiguration
        {
            get => _barrel.Get<LockSimulatorJsonConfiguration>(_cacheKeyPrefix + nameof(LockSimulatorConfiguration));
            set => _barrel.Add(_cacheKeyPrefix + nameof(LockSimulatorConfiguration), value, _cacheTimeSpan);
        }

        public bool UseBleLockSimulator
        {
            // False unless the key exists, has not expired and holds true. The checks run in that
            // order and stop at the first one that fails.
            get => _barrel.Exists(_useBleLockSimulatorCacheKey) && !_barrel.IsExpired(_useBleLockSimulatorCacheKey) &&
                   _barrel.Get<bool>(_useBleLockSimulatorCacheKey);
            set => _barrel.Add(_useBleLockSimulatorCacheKey, value, _cacheTimeSpan);
        }

        public string CustomLockersText
        {
            get => _barrel.Get<string>(_cacheKeyPrefix + nameof(CustomLockersText));
            set => _barrel.Add(_cacheKeyPrefix + nameof(CustomLockersText), value, _cacheTimeSpan);
        }

        public bool BlockApiCalls
        {
            // True whenever the base URL ends with blocked, whatever set it.
            get => _appConfiguration.ApiBaseUrl.EndsWith("blocked");
            set
            {
                if (value)
                {
                    // Keeps repeated true assignments from appending the suffix twice.
                    if (!_appConfiguration.ApiBaseUrl.EndsWith("blocked"))
                    {
                        _appConfiguration.ApiBaseUrl += "blocked";
                    }
                }
                else
                {
                    // Replace removes every occurrence of blocked anywhere in the URL, not only a
                    // trailing one.
                    _appConfiguration.ApiBaseUrl = _appConfiguration.ApiBaseUrl.Replace("blocked", string.Empty);
                }
            }
        }

        public bool IsRainbowMode
        {
            // Uses the same exists, unexpired, then stored-value check as UseBleLockSimulator.
            get => _barrel.Exists(_isRainbowModeCacheKey) && !_barrel.IsExpired(_isRainbowModeCacheKey) &&
                   _barrel.Get<bool>(_isRainbowModeCacheKey);
            set => _barrel.Add(_isRainbowModeCacheKey, value, _cacheTimeSpan);
        }
    }
}
