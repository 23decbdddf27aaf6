/*
 * Scan lifecycle callbacks, and the reasons a scan can stop that are passed to OnStop.
 */
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.Konnect.Core.Ble
{
    public enum StopScanReason
    {
        User,
        NewScan,
        TimeOut,
        ExpectedLockFound,
        DeviceError
    }

    public interface IScanningCallback
    {
        void OnStart();
        void OnStop(StopScanReason stopScanReason);
        void OnDeviceFound(DeviceInfo deviceInfo);
    }
}
