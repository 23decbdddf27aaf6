// Stand-in for Xamarin.Essentials (its Permissions need the phone): this machine has no run-time
// permission prompt, so a process here holds a permission from the start.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The answer to a permission request.
    /// </summary>
    public enum PermissionStatus
    {
        /// <summary>The app holds the permission.</summary>
        Granted
    }

    /// <summary>
    /// Run-time permissions and the requests for them.
    /// </summary>
    public static class Permissions
    {
        /// <summary>
        /// Asks for the permission TPermission stands for.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>()
            where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        /// <summary>
        /// A permission the app can ask for.
        /// </summary>
        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> RequestAsync();
        }

        /// <summary>
        /// The camera, for scanning barcodes. Nothing gates it on this machine, so asking grants
        /// it.
        /// </summary>
        public class Camera : BasePermission
        {
            public override Task<PermissionStatus> RequestAsync()
            {
                return Task.FromResult(PermissionStatus.Granted);
            }
        }
    }
}
