/*
 * Names the app that raised a locker door event; 0 means unknown.
 */
namespace EvdaFen.Enums
{
    public enum AppLockerDoorEventSource
    {
        Unknown = 0,
        SeldavanMobileApp = 1,
        DriverScannerApp = 2,
        MaintenanceApp = 3
    }
}
