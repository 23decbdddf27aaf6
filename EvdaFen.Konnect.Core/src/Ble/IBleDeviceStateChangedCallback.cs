/*
 * Receives a device's state transitions, notification enables and notification values;
 * BlePeripheral implements it through BleDeviceStateChangedCallback.
 */
namespace EvdaFen.Konnect.Core.Ble
{
    public interface IBleDeviceStateChangedCallback
    {
        void OnDeviceStateChanged(string address, BleDeviceState oldState, BleDeviceState state, string errorCode = null);
        void OnNotificationEnabled(string serviceUuid, string characteristicUuid);
        bool OnNotification(string serviceUuid, string characteristicUuid, byte[] value);
    }
}
