/*
 * Decides whether Bluetooth LE can be used. It first requests the location-when-in-use and
 * Bluetooth permissions, and only when both are granted does it check the GPS provider and poll
 * the BLE adapter state. The nullable flags stay null when that check is skipped, so the "NOT
 * available" logs only fire after a real check. Permission statuses and states are sent to
 * analytics on every path except a missing adapter. The result is true only when the adapter reads
 * On and the GPS provider is enabled.
 */
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Android.Provider;
using EvdaFen.AppLockAccess;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Permissions;
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.Droid.Permissions
{
    public class BleAvailabilityService : IBleAvailabilityService
    {
        /// <summary>
        /// Prefix for every log message written by this class.
        /// </summary>
        private static string ClassName => $"[EvdaFen.SelfServe.Droid.Permissions.BleAvailabilityService]";

        private readonly ILogger _logger;
        private readonly IBleAdapterResolver _bleAdapterResolver;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly ILocationManagerService _locationManagerService;
        private readonly IPermissionsService _permissionsService;

        public BleAvailabilityService(ILogger logger, IBleAdapterResolver bleAdapterResolver, IAnalyticsAdapter analyticsAdapter, ILocationManagerService locationManagerService, IPermissionsService permissionsService)
        {
            _logger = logger;
            _bleAdapterResolver = bleAdapterResolver;
            _analyticsAdapter = analyticsAdapter;
            _locationManagerService = locationManagerService;
            _permissionsService = permissionsService;
        }

        /// <summary>
        /// Awaits the two permission requests one after the other, location first, then Bluetooth.
        /// It returns false early, without analytics, when no adapter resolves.
        /// </summary>
        public async Task<bool> CheckBleAvailability()
        {
            var methodId = $"{ClassName}.[CheckBleAvailability]";

            // Null means "not checked". Both flags become false once both permissions are granted,
            // so the logs below can tell an unchecked state from an unavailable one.
            bool? bluetoothOn = null;
            bool? locationServicesOn = null;

            _logger.LogDebug($"{methodId} Checking location service permission");
            var locationServicePermissionStatus = await _permissionsService.RequestPermission<Xamarin.Essentials.Permissions.LocationWhenInUse>();
            _logger.LogDebug($"{methodId} Location service permission status: {locationServicePermissionStatus}");

            _logger.LogDebug($"{methodId} Checking bluetooth permission");
            // Runs only after the location request has completed, since each request is awaited in
            // turn.
            var bluetoothPermissionStatus = await _permissionsService.RequestPermission<BluetoothPermissionService>();
            _logger.LogDebug($"{methodId} Bluetooth permission status: {bluetoothPermissionStatus}");

            // These defaults reach analytics unchanged whenever either permission is not granted.
            var bleAdapterStateString = "Unknown as bluetooth permission not granted";
            var locationServicesState = "Unknown as location services permission not granted";
            if (locationServicePermissionStatus == PermissionStatus.Granted && bluetoothPermissionStatus == PermissionStatus.Granted)
            {
                _logger.LogDebug($"{methodId} Location Service and Bluetooth permissions have been granted - checking to see if bluetooth is active on the device");

                bluetoothOn = false;
                locationServicesOn = false;
                locationServicesState = "Off";

                // The GPS result only sets the location flag. The adapter check still runs when
                // GPS is off.
                var gpsEnabled = _locationManagerService.IsGpsProviderEnabled();
                if (gpsEnabled)
                {
                    _logger.LogDebug($"{methodId} Location Services are available");
                    locationServicesState = "On";
                    locationServicesOn = true;
                }

                var bleAdapter = _bleAdapterResolver.Resolve();
                // Returning here skips the analytics call and the availability logs below.
                if (bleAdapter is null)
                {
                    _logger.LogError($"{methodId} BLE Adapter could not be found - is this a simulator?");
                    return false;
                }

                // Polls up to 10 more times at 100 ms intervals, about one second at most.
                // Example: if the adapter reads On after the third delay, the loop exits with
                // count at 7.
                var count = 10;
                var bleAdapterState = bleAdapter.GetState();
                while (bleAdapterState != BleState.On && count > 0)
                {
                    await Task.Delay(100);
                    count--;
                    bleAdapterState = bleAdapter.GetState();
                }

                // Records the state as it stood when polling ended, either On or the last state
                // seen after all retries.
                bleAdapterStateString = bleAdapterState.ToString();

                _logger.LogDebug($"Bluetooth adapter state: {bleAdapterStateString ?? "NULL"}");

                // Reads the state again rather than reusing bleAdapterState. Only On sets
                // bluetoothOn; every other listed state leaves it false.
                switch (bleAdapter.GetState())
                {
                    case BleState.On:
                        _logger.LogDebug($"{methodId} Bluetooth permissions and adapter state indicate bluetooth is available");
                        bluetoothOn = true;
                        break;
                    case BleState.Connected:
                        break;
                    case BleState.Connecting:
                        break;
                    case BleState.Disconnected:
                        break;
                    case BleState.Disconnecting:
                        break;
                    case BleState.Off:
                        break;
                }
            }

            // Logs only when the check ran and a flag stayed false.
            if (bluetoothOn.HasValue && !bluetoothOn.Value) _logger.LogDebug($"{methodId} Bluetooth permissions and adapter state indicate bluetooth is NOT available");
            if (locationServicesOn.HasValue && !locationServicesOn.Value) _logger.LogDebug($"{methodId} Location services permissions and LocationManager indicate location services are NOT available");

            _analyticsAdapter.TrackBluetoothPermissionsAndAdapterState("Android", locationServicePermissionStatus.ToString(), bluetoothPermissionStatus.ToString(), bleAdapterStateString, locationServicesState);

            // Both flags must be true. For example, an adapter that is On with GPS off gives
            // false.
            var bluetoothAvailable = bluetoothOn.HasValue && bluetoothOn.Value && locationServicesOn.HasValue && locationServicesOn.Value;
            _logger.LogDebug($"{methodId} Determined Bluetooth availability to be: {bluetoothAvailable}");
            return bluetoothAvailable;
        }
    }
}
