/*
 * Lists the two BLE scanning prerequisites: Bluetooth and Location.
 */
namespace EvdaFen.AppLockAccess
{
    public enum BleScanningPrerequisite
    {
        Bluetooth,
        Location
    }
}
