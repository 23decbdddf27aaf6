// Stand-in for Xamarin.Essentials (its MainThread needs the phone): answers from the Xamarin.Forms
// platform services that the host sets up.
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The app's UI thread.
    /// </summary>
    public static class MainThread
    {
        /// <summary>
        /// Whether the calling thread is the UI thread of the platform in Device.PlatformServices.
        /// </summary>
        public static bool IsMainThread => !Device.IsInvokeRequired;
    }
}
