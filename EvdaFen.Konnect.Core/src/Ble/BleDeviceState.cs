/*
 * Connection lifecycle states a BLE device moves through, reported by SetDeviceState.
 */
namespace EvdaFen.Konnect.Core.Ble
{
    public enum BleDeviceState
    {
        Error,
        Connecting,
        Discovering,
        Ready,
        Disconnecting,
        Disconnected,
    }
}
