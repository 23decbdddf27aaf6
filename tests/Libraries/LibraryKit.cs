using EvdaFen.AppLockAccess;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.Tests
{
    /// <summary>
    /// The phone as the library calls see it, and a resolver handing out one adapter.
    /// </summary>
    internal class LibraryDevice : IDevice
    {
        /// <summary>
        /// Fixed values for a virtual test device; none of them depend on the machine running the
        /// tests.
        /// </summary>
        public string Uuid => "test";
        public Platform Platform => Platform.Test;
        public string Manufacturer => "test";
        public string Model => "test";
        public string Version => "1.0";
        public DeviceModel DeviceModel => DeviceModel.Unknown;
        public string SerialNumber => "test";
        public bool IsVirtual => true;

        public void EnableLocationServices()
        {
        }
    }

    /// <summary>
    /// Resolve returns the same adapter on every call, so discovery and the test share one
    /// simulator.
    /// </summary>
    internal class LibraryResolver : IBleAdapterResolver
    {
        private readonly IBleAdapter bleAdapter;

        public LibraryResolver(IBleAdapter bleAdapter)
        {
            this.bleAdapter = bleAdapter;
        }

        public IBleAdapter Resolve()
        {
            return bleAdapter;
        }
    }
}
