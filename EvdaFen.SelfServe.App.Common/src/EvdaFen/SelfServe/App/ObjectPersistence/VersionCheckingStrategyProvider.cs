/*
 * Builds version-checking strategies that differ only in age limit: 60 minutes, 5 minutes, 20
 * hours, or no limit. Each call reads the current app version anew and returns a fresh instance,
 * so callers may modify what they get.
 */
using EvdaFen.SelfServe.App.Common.PlatformInterfaces;

namespace EvdaFen.SelfServe.App.ObjectPersistence
{
    public class VersionCheckingStrategyProvider : IVersionCheckingStrategyProvider
    {
        private readonly IAppVersionProvider _appVersionProvider;

        public VersionCheckingStrategyProvider(IAppVersionProvider appVersionProvider)
        {
            _appVersionProvider = appVersionProvider;
        }

        public VersionCheckingStrategy Standard()
        {
            return new VersionCheckingStrategy { ValidMinutes = 60, Version = _appVersionProvider.Version };
        }

        public VersionCheckingStrategy ShortLived()
        {
            return new VersionCheckingStrategy { ValidMinutes = 5, Version = _appVersionProvider.Version };
        }

        public VersionCheckingStrategy LongLived()
        {
            // 20 * 60 = 1200 minutes, that is 20 hours.
            return new VersionCheckingStrategy { ValidMinutes = 20 * 60, Version = _appVersionProvider.Version };
        }

        public VersionCheckingStrategy UnlimitedTime()
        {
            // A null limit makes the validator skip the staleness test and check the version only.
            return new VersionCheckingStrategy { ValidMinutes = null, Version = _appVersionProvider.Version };
        }
    }
}
