/*
 * Requests any Xamarin.Essentials permission type; the new() constraint lets the implementation
 * create an instance of it.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.App.Permissions
{

    public interface IPermissionsService
    {
        Task<PermissionStatus> RequestPermission<TPermission>() where TPermission : Xamarin.Essentials.Permissions.BasePermission, new();
    }
}
