using System;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using MonkeyCache;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Keeps the app's mode, environment and config-changed flag in the MonkeyCache barrel, so
    /// every instance reads the same values and they survive a restart (but not a barrel flush).
    /// Nothing stored reads as Production mode in the Production environment.
    /// </summary>
    public class AppModeService : IAppModeService
    {
        private const string ModeKey = "AppModeService_Mode";
        private const string EnvironmentKey = "AppModeService_Environment";
        private const string ConfigChangedKey = "AppModeService_ConfigChanged";

        private static readonly TimeSpan StoredFor = TimeSpan.FromDays(3650);

        private readonly IBarrel _barrel;
        private readonly ILogger _logger;

        private static string ClassName => "[AppModeService]";

        public AppModeService(IBarrel barrel, ILogger logger)
        {
            _barrel = barrel;
            _logger = logger;
        }

        public AppMode GetMode()
        {
            return _barrel.Exists(ModeKey) ? _barrel.Get<AppMode>(ModeKey) : AppMode.Production;
        }

        public EnvType GetEnvironment()
        {
            return _barrel.Exists(EnvironmentKey) ? _barrel.Get<EnvType>(EnvironmentKey) : EnvType.Production;
        }

        /// <summary>
        /// Raises the config-changed flag only when the stored mode really changes.
        /// </summary>
        public void SetMode(AppMode appMode)
        {
            var methodId = $"{ClassName}.[SetMode]";
            var current = GetMode();
            _logger.LogDebug($"{methodId} Mode {current} -> {appMode}");

            _barrel.Add(ModeKey, appMode, StoredFor);
            if (current != appMode)
            {
                _barrel.Add(ConfigChangedKey, true, StoredFor);
            }
        }

        /// <summary>
        /// Raises the config-changed flag only when the stored environment really changes.
        /// </summary>
        public void SetEnvironment(EnvType newEnv)
        {
            var methodId = $"{ClassName}.[SetEnvironment]";
            var current = GetEnvironment();
            _logger.LogDebug($"{methodId} Environment {current} -> {newEnv}");

            _barrel.Add(EnvironmentKey, newEnv, StoredFor);
            if (current != newEnv)
            {
                _barrel.Add(ConfigChangedKey, true, StoredFor);
            }
        }

        public void ClearConfigChangedFlag()
        {
            _barrel.Add(ConfigChangedKey, false, StoredFor);
        }

        public bool ConfigHasChanged()
        {
            return _barrel.Exists(ConfigChangedKey) && _barrel.Get<bool>(ConfigChangedKey);
        }
    }
}
