// Stand-in for Xamarin.Essentials (its Launcher needs the phone): a URI to open is handed to the
// platform's Device.OpenUri, which the host's text screen shows.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens URIs in the phone's browser or the app that handles them.
    /// </summary>
    public static class Launcher
    {
        /// <summary>
        /// Whether uri can be opened: any absolute URI can.
        /// </summary>
        public static Task<bool> CanOpenAsync(string uri)
        {
            return Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out _));
        }

        public static Task<bool> CanOpenAsync(Uri uri)
        {
            return Task.FromResult(uri != null && uri.IsAbsoluteUri);
        }

        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri, UriKind.Absolute));
        }

        /// <summary>
        /// Hands the URI to the platform (Device.OpenUri), as the phone hands it to its browser.
        /// </summary>
        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            Xamarin.Forms.Device.OpenUri(uri);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// A request to open a file in another app. The app names the type in its launcher interface
    /// and opens no files, so it carries nothing.
    /// </summary>
    public class OpenFileRequest
    {
    }
}
