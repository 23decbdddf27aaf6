using EvdaFen.AppLockAccess;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.SelfServe.App.Common.AppLockAccess;

namespace EvdaFen.SelfServe.App.Core.Locks
{
    /// <summary>
    /// One lock manager (registered single instance) over the adapter the BLE adapter resolver
    /// gives; a new one is made only when that adapter changes, e.g. when the lock simulator is
    /// switched on or off. Null while there is no adapter.
    /// </summary>
    public class LockManagerResolver : ILockManagerResolver
    {
        private readonly object _sync = new object();
        private readonly IBleAdapterResolver _bleAdapterResolver;
        private readonly ILog _log;
        private readonly IDevice _device;
        private readonly EventManager _eventManager;

        private IBleAdapter _bleAdapter;
        private LockManagerEventWrapper _lockManager;

        public LockManagerResolver(IBleAdapterResolver bleAdapterResolver, ILog log, IDevice device, EventManager eventManager)
        {
            _bleAdapterResolver = bleAdapterResolver;
            _log = log;
            _device = device;
            _eventManager = eventManager;
        }

        public LockManagerEventWrapper GetLockManager()
        {
            var bleAdapter = _bleAdapterResolver.Resolve();

            lock (_sync)
            {
                if (bleAdapter == null)
                {
                    return null;
                }

                if (_lockManager == null || !ReferenceEquals(bleAdapter, _bleAdapter))
                {
                    _bleAdapter = bleAdapter;
                    _lockManager = new LockManagerEventWrapper(_log, _device, bleAdapter, _eventManager);
                }

                return _lockManager;
            }
        }
    }
}
