// Stand-in for WireMock.Net.StandAlone's StandAloneApp (that package is not used here): it starts
// the server through the served WireMock.Net package, which does all the work.
using WireMock.Server;
using WireMock.Settings;

namespace WireMock.Net.StandAlone
{
    /// <summary>
    /// Starts a WireMock server as a standalone application would.
    /// </summary>
    public static class StandAloneApp
    {
        /// <summary>
        /// Creates and starts a server with the given settings (urls, admin interface, file
        /// handler, logger, proxy) and returns it running.
        /// </summary>
        public static WireMockServer Start(WireMockServerSettings settings)
        {
            return WireMockServer.Start(settings);
        }
    }
}
