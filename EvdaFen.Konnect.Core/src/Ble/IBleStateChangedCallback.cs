/*
 * Receives changes of the BLE radio state, such as On or Off.
 */
namespace EvdaFen.Konnect.Core.Ble
{
    public interface IBleStateChangedCallback
    {
        void OnChanged(BleState state);
    }
}
