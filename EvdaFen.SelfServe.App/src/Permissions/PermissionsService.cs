/*
 * Asks the user for the permission named by the type argument through Xamarin.Essentials and
 * returns the resulting status.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.App.Permissions
{
    public class PermissionsService : IPermissionsService
    {
        public async Task<PermissionStatus> RequestPermission<TPermission>()
            where TPermission : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            return await Xamarin.Essentials.Permissions.RequestAsync<TPermission>();
        }
    }
}
