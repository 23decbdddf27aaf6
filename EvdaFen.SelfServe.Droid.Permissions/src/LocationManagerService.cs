/*
 * Reports whether the device's GPS location provider is enabled, using the system LocationManager
 * obtained from the injected Context.
 */
using Android.Content;
using Android.Locations;
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.Droid.Permissions
{
    public interface ILocationManagerService
    {
        bool IsGpsProviderEnabled();
    }

    public class LocationManagerService : ILocationManagerService
    {
        private readonly Context _context;

        public LocationManagerService(Context context)
        {
            _context = context;
        }

        public bool IsGpsProviderEnabled()
        {
            var locationManager = _context.GetSystemService(Context.LocationService) as LocationManager;
            // If the service lookup yields null or another type, the null-conditional comparison
            // gives false instead of throwing.
            var gpsEnabled = locationManager?.IsProviderEnabled(LocationManager.GpsProvider) == true;
            return gpsEnabled;
        }
    }
}
