using EvdaFen.SelfServe.App.Common.Services;
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Connected means the device's network reaches the internet, read fresh on every call.
    /// </summary>
    public class ConnectivityService : IConnectivityService
    {
        public bool IsConnected => Connectivity.NetworkAccess == NetworkAccess.Internet;
    }
}
