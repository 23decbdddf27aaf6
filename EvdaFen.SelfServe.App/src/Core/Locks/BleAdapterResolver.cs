using Autofac;
using EvdaFen.AppLockAccess;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;

namespace EvdaFen.SelfServe.App.Core.Locks
{
    /// <summary>
    /// Gives lock discovery its Bluetooth adapter: the lock simulator's adapter while the
    /// simulator is on (App starts it outside the live environment), otherwise the phone's own
    /// adapter as the platform registers it. Null when the platform has none.
    /// </summary>
    public class BleAdapterResolver : IBleAdapterResolver
    {
        private readonly ILifetimeScope _scope;
        private readonly IFeatureToggles _featureToggles;
        private readonly ILogger _logger;

        private static string ClassName => "[BleAdapterResolver]";

        public BleAdapterResolver(ILifetimeScope scope, IFeatureToggles featureToggles, ILogger logger)
        {
            _scope = scope;
            _featureToggles = featureToggles;
            _logger = logger;
        }

        public IBleAdapter Resolve()
        {
            var methodId = $"{ClassName}.[Resolve]";

            if (_featureToggles.UseBleLockSimulator && App.TestBleAdapter != null)
            {
                _logger.LogDebug($"{methodId} Using the lock simulator");
                return App.TestBleAdapter;
            }

            _logger.LogDebug($"{methodId} Using the device's Bluetooth adapter");
            return _scope.ResolveOptional<IBleAdapter>();
        }
    }
}
