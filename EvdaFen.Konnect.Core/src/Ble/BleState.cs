/*
 * Availability states of the BLE radio, passed to IBleStateChangedCallback.OnChanged.
 */
namespace EvdaFen.Konnect.Core.Ble
{
    public enum BleState
    {
        Unknown,
        Off,
        On,
        Unsupported,
        Unauthorized,
        Resetting,
    }
}
