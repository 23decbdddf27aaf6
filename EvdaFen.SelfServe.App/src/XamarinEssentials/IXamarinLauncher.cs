using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.App.XamarinEssentials
{
    /// <summary>
    /// Wraps Xamarin essentials Launcher to allow mocking
    /// </summary>
    public interface IXamarinLauncher 
    {
        /// <summary>
        /// Determines whether a <see cref="Task" /> can open the specified URI.
        /// </summary>
        /// <param name="uri">The URI to check.</param>
        /// <returns><c>true</c> if a <see cref="Task" /> can open the specified <see cref="T:System.Uri" />; otherwise, <c>false</c>.</returns>
        Task<bool> CanOpenAsync(string uri);

        /// <summary>
        /// Determines whether a <see cref="Task" /> can open the specified <see cref="T:System.Uri" />.
        /// </summary>
        /// <param name="uri">The <see cref="T:System.Uri" /> to check.</param>
        /// <returns><c>true</c> if a <see cref="Task" /> can open the specified <see cref="T:System.Uri" />; otherwise, <c>false</c>.</returns>
        Task<bool> CanOpenAsync(Uri uri);

        /// <summary>
        /// Opens the specified URI.
        /// </summary>
        /// <param name="uri">The URI to open.</param>
        /// <returns>
        /// A <see cref="Task" /> that gets completed once the URI gets opened.
        /// </returns>
        Task OpenAsync(string uri);

        /// <summary>
        /// Opens the specified <see cref="T:System.Uri" />.
        /// </summary>
        /// <param name="uri">The <see cref="T:System.Uri" /> to open.</param>
        /// <returns>
        /// A <see cref="Task" /> that gets completed once the <see cref="T:System.Uri" /> gets opened.
        /// </returns>
        Task OpenAsync(Uri uri);

        /// <summary>
        /// Opens a file.
        /// </summary>
        /// <param name="request">The request that holds the file information.</param>
        /// <returns>
        /// A <see cref="Task" /> that gets completed once the requested app gets opened.
        /// </returns>
        Task OpenAsync(OpenFileRequest request);

        /// <summary>
        /// Checks to see if it can open the url and opens if it can.
        /// </summary>
        /// <param name="uri">The URI to open.</param>
        /// <returns><c>true</c> if the <see cref="Task" /> can open the <see cref="T:System.Uri" />; otherwise, <c>false</c>.</returns>
        Task<bool> TryOpenAsync(string uri);

        /// <summary>
        /// Checks to see if it can open the <see cref="T:System.Uri" /> and opens if it can.
        /// </summary>
        /// <param name="uri">The <see cref="T:System.Uri" /> to open.</param>
        /// <returns><c>true</c> if the <see cref="Task" /> can open the <see cref="T:System.Uri" />; otherwise, <c>false</c>.</returns>
        Task<bool> TryOpenAsync(Uri uri);
    }
}
