/*
 * Contract for one BLE device: connect with a state callback, disconnect, enable notifications,
 * write, and expose its state and DeviceInfo.
 */
namespace EvdaFen.Konnect.Core.Ble
{
    public interface IBleDevice
    {
        BleDeviceState DeviceState { get; }

        void Connect(IBleDeviceStateChangedCallback bleDeviceStateChangedCallback, int timeout, int mtuSize = 0);
        void Disconnect(bool expected);
        void RegisterNotify(string serviceUuid, string characteristicUuid);
        /// <summary>
        /// HttpBleDevice throws NotSupportedException from this overload and from the two-argument
        /// Write.
        /// </summary>
        void RegisterNotify();
        void Write(byte[] data, string serviceUuid, string characteristicUuid);
        void Write(byte[] data, string characteristicUuid);
        void SetDeviceState(BleDeviceState state, string errorCode = null);
        bool IsConnected();
        DeviceInfo DeviceInfo { get; }
    }
}
