/*
 * Checks or requests the Bluetooth permission; both calls return a Xamarin.Essentials
 * PermissionStatus asynchronously.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.App.Permissions
{

    public interface IBluetoothPermissionService
    {
        Task<PermissionStatus> CheckStatusAsync();
        Task<PermissionStatus> RequestAsync();
    }
}
