/*
 * Wraps the static Xamarin.Essentials Launcher behind IXamarinLauncher, so classes such as
 * HelpSupportManager can receive an injectable instance. The string and Uri overloads of
 * CanOpenAsync and OpenAsync pass their argument straight to the matching Launcher method and
 * return its task unchanged.
 */
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.App.XamarinEssentials
{
    public class XamarinLauncher : IXamarinLauncher
    {
        public System.Threading.Tasks.Task<bool> CanOpenAsync(string uri)
        {
            return Launcher.CanOpenAsync(uri);
        }

        public System.Threading.Tasks.Task<bool> CanOpenAsync(System.Uri uri)
        {
            return Launcher.CanOpenAsync(uri);
        }

        public System.Threading.Tasks.Task OpenAsync(string uri)
        {
            return Launcher.OpenAsync(uri);
        }

        /// <summary>
        /// HelpSupportManager opens its help page through this Uri overload.
        /// </summary>
        public System.Threading.Tasks.Task OpenAsync(System.Uri uri)
        {
            return Launcher.OpenAsync(uri);
        }

        public System.Threading.Tasks.Task OpenAsync(OpenFileRequest request)
        {
            throw new System.NotImplementedException();
        }

        public System.Threading.Tasks.Task<bool> TryOpenAsync(string uri)
        {
            throw new System.NotImplementedException();
        }

        public System.Threading.Tasks.Task<bool> TryOpenAsync(System.Uri uri)
        {
            throw new System.NotImplementedException();
        }
    }
}
