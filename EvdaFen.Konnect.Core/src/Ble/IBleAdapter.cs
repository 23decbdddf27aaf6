/*
 * Contract for a BLE adapter: scanning with a per-scan callback, connecting to and looking up
 * devices by address, reporting radio state, and creating a further adapter of the same kind.
 */
using System.Threading.Tasks;

namespace EvdaFen.Konnect.Core.Ble
{
    public interface IBleAdapter
    {
        bool IsScanning { get; }
        Task StartScanAsync(ScanOptions options, IScanningCallback callback);
        void StartScan(ScanOptions options, IScanningCallback callback);
        void StopScan(StopScanReason stopScanReason);

        void Connect(IBleDeviceStateChangedCallback bleDeviceStateChangedCallback, string address, int timeout, int mtuSize = 0);
        IBleDevice GetDeviceByAddress(string address);

        void SetStateChangeCallback(IBleStateChangedCallback callback);
        BleState GetState();
        Task<bool> WaitForBle(int timeout = 5);
        IBleAdapter Create();
    }
}
