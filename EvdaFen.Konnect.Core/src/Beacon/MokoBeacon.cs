/*
 * Reconfigures a beacon over GATT: UpdateBeaconAsync connects, writes the password and reads its
 * reply, and only after a successful login writes the new UUID and major value to their
 * characteristics. All steps go through the BlePeripheral base, whose Connect,
 * WriteAndWaitForNotification and Write each wait on the device before returning, so the steps run
 * strictly in order.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Beacon
{
    /*
     *  moko ble beacon user manual v2.0 - https://github.com/MokoSmart/iBeacon/blob/master/documents/moko_ble_beacon_user_manual_Android_v2.0.mp4.md
     *  
     *  mBeacon = https://play.google.com/store/apps/details?id=com.moko.ble.mbeacon&hl=en_US - https://github.com/MokoSmart/iBeacon/tree/master/mBeacon/app
     *
     * moko ble beacon ota v1.9 = https://github.com/MokoSmart/iBeacon/tree/master/iBeacon_ota_V1.9/app
     */
    public class MokoBeacon : BlePeripheral
    {
        private const string SERVICE_UUID = "0000ff00-0000-1000-8000-00805f9b34fb";
        private const string PASSWORD_CHARACTERISTIC_UUID = "0000ff06-0000-1000-8000-00805f9b34fb";
        private const string DEVICE_UUID_CHARACTERISTIC_UUID = "0000ff01-0000-1000-8000-00805f9b34fb";
        private const string MAJOR_CHARACTERISTIC_UUID = "0000ff02-0000-1000-8000-00805f9b34fb";

        private readonly ILog logger;
        private readonly DeviceInfo beaconInfo;

        /// <summary>
        /// The base looks the device up by beaconInfo.Address on the given adapter.
        /// </summary>
        public MokoBeacon(ILog logger, DeviceInfo beaconInfo, BleAdapterEventWrapper bleAdapter) : base(bleAdapter, beaconInfo.Address)
        {
            this.logger = logger;
            this.beaconInfo = beaconInfo;
        }

        /// <summary>
        /// The result reflects only the connect and login steps; the outcome of the two writes is
        /// not checked. Disconnect runs on every path, including a failed connect, and the connect
        /// wait allows 60000 ms.
        /// </summary>
        public async Task<bool> UpdateBeaconAsync(string password, string uuid, ushort major)
        {
            bool result = false;
            if (await Connect(60000))
            {
                result = await this.Login(password);
                if (result)
                {
                    await this.SetUuid(uuid);
                    await this.SetMajor(major);
                }
            }
            Disconnect();
            return result;
        }

        private async Task<bool> Login(string password)
        {
            // A null password is sent as zero bytes; the text is encoded with Encoding.Default.
            var data = Encoding.Default.GetBytes(password ?? string.Empty);
            var result = await this.WriteAndWaitForNotification(data, SERVICE_UUID, PASSWORD_CHARACTERISTIC_UUID);
            // Login succeeds only on a one-byte reply of 0; the empty array returned when no reply
            // arrives within the wait counts as failure.
            var res = result.Length == 1 && result[0] == 0;
            return res;
        }

        private async Task SetUuid(string uuid)
        {
            var data = LockUtils.GetBytes(uuid.Replace("-", ""));
            await this.Write(data, SERVICE_UUID, DEVICE_UUID_CHARACTERISTIC_UUID);
        }

        private async Task SetMajor(ushort major)
        {
            var data = LockUtils.GetBytes(major);
            await this.Write(data, SERVICE_UUID, MAJOR_CHARACTERISTIC_UUID);
        }
    }
}
