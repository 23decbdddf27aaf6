/*
 * Supplies the Android permission names that the Xamarin.Essentials base permission class requests
 * for Bluetooth, choosing them by the running API level. BleAvailabilityService requests it
 * through the permissions service.
 */
using Android.OS;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;
using IBluetoothPermissions = EvdaFen.SelfServe.App.Permissions.IBluetoothPermissionService;
namespace EvdaFen.SelfServe.Droid.Permissions
{
    public class BluetoothPermissionService : BasePlatformPermission, IBluetoothPermissions
    {
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions
        {
            get
            {
                // API 31 (S) and later use BLUETOOTH_CONNECT and BLUETOOTH_SCAN. Older levels use
                // BLUETOOTH and BLUETOOTH_ADMIN. Every entry is flagged as runtime.
                var androidApiLevel31 = Build.VERSION.SdkInt >= BuildVersionCodes.S;

                if (!androidApiLevel31)
                {
                    return new[]
                    {
                        ("android.permission.BLUETOOTH", true),
                        ("android.permission.BLUETOOTH_ADMIN", true),
                    };
                }

                return new[]
                {
                    ("android.permission.BLUETOOTH_CONNECT", true),
                    ("android.permission.BLUETOOTH_SCAN", true),
                };
            }
        }
    }
}
