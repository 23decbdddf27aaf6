/*
 * Lets a BlePeripheral receive device callbacks through its internal Emit methods without
 * implementing IBleDeviceStateChangedCallback itself; every call is passed through unchanged.
 */
namespace EvdaFen.Konnect.Core.Ble
{
    class BleDeviceStateChangedCallback : IBleDeviceStateChangedCallback
    {
        /// <summary>
        /// The peripheral whose notification table and state these callbacks update.
        /// </summary>
        private readonly BlePeripheral blePeripheral;

        public BleDeviceStateChangedCallback(BlePeripheral blePeripheral)
        {
            this.blePeripheral = blePeripheral;
        }

        public void OnDeviceStateChanged(string address, BleDeviceState oldState, BleDeviceState state, string errorCode = null)
        {
            this.blePeripheral.EmitOnDeviceStateChanged(address, oldState, state, errorCode);
        }

        /// <summary>
        /// Returns whatever EmitOnNotification returns, which is always true.
        /// </summary>
        public bool OnNotification(string serviceUuid, string characteristicUuid, byte[] value)
        {
            return this.blePeripheral.EmitOnNotification(serviceUuid, characteristicUuid, value);
        }

        public void OnNotificationEnabled(string serviceUuid, string characteristicUuid)
        {
            this.blePeripheral.EmitOnNotificationEnabled(serviceUuid, characteristicUuid);
        }

    }
}
