/*
 * Implements a BLE device over HTTP on the adapter's Client. Connecting is a blocking GET
 * /connect. A write POSTs base64 data and receives the device's replies in the same response,
 * which it hands straight to the callback as notifications. Notification registration succeeds at
 * once with no request, and disconnecting only resets local state.
 */
using System;
using EvdaFen.Konnect.Core.Logging;
using Newtonsoft.Json;
using System.Linq;
using EvdaFen.Konnect.Core.Common;
using System.Threading;
using System.Net.Http;
using System.Collections.Generic;

namespace EvdaFen.Konnect.Core.Ble
{
    public class HttpBleDevice : BleDeviceBase, IBleDevice
    {
        private readonly string TAG = "HttpBleDevice";
        private readonly HttpBleAdapter httpBleAdapter;
        private bool isConnected;


        /// <summary>
        /// bleAdapter must be an HttpBleAdapter; otherwise httpBleAdapter is null and every request
        /// throws.
        /// </summary>
        public HttpBleDevice(IBleAdapter bleAdapter, ILog logger, DeviceInfo deviceInfo) : base(bleAdapter, logger, deviceInfo)
        {
            this.httpBleAdapter = bleAdapter as HttpBleAdapter;
        }

        public override bool IsConnected()
        {
            return this.isConnected;
        }

        public override void RegisterNotify(string serviceUuid, string characteristicUuid)
        {
            base.RegisterNotify(serviceUuid, characteristicUuid);
            // Reported synchronously, so BlePeripheral.RegisterForNotify finds its entry on the
            // first check; Connect must have set the callback before this.
            this.bleDeviceStateChangedCallback.OnNotificationEnabled(serviceUuid, characteristicUuid);
        }

        public override void Connect(IBleDeviceStateChangedCallback bleDeviceStateChangedCallback, int timeout, int mtuSize)
        {
            base.Connect(bleDeviceStateChangedCallback, timeout, mtuSize);
            // Blocks the calling thread on the request and then for a further 2 s; a 200 status
            // means Ready, and any other status means Disconnected.
            var result = this.httpBleAdapter.Client.GetAsync($"/connect?address={this.DeviceInfo.Address}").Result;
            Thread.Sleep(2000);
            this.isConnected = result.StatusCode == System.Net.HttpStatusCode.OK;
            this.SetDeviceState(isConnected ? BleDeviceState.Ready : BleDeviceState.Disconnected);
        }

        public override void Write(byte[] data, string serviceUuid, string characteristicUuid)
        {
            base.Write(data, serviceUuid, characteristicUuid);
            var c = new StringContent(Convert.ToBase64String(data));
            var result = this.httpBleAdapter.Client.PostAsync($"/write?address={this.DeviceInfo.Address}", c).Result;
            var responseString = result.Content.ReadAsStringAsync().Result;
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The body is a JSON array of base64 strings, and each one becomes a notification
                // on the written characteristic. For example ["AA=="] delivers the single byte 0,
                // which MokoBeacon's login reads as success.
                var response = JsonConvert.DeserializeObject<IEnumerable<string>>(responseString);
                foreach (var bytes in response)
                {
                    var received = Convert.FromBase64String(bytes);
                    var s = String.Join(",", received);
                    logger.Debug(TAG, $"Notify = [{s}]");
                    this.bleDeviceStateChangedCallback.OnNotification(serviceUuid, characteristicUuid, received.ToArray());
                }
            }
            else
            {
                logger.Error(TAG, responseString);
            }
        }

        public override void CancelConnectionAttempt()
        {
            throw new NotSupportedException("Cancelling a connection attempt is not supported by the HTTP device.");
        }

        /// <summary>
        /// No request is sent; the state goes through Disconnecting to Disconnected locally.
        /// </summary>
        public override void Disconnect(bool expected = true)
        {
            base.Disconnect(expected);
            this.isConnected = false;
            this.SetDeviceState(BleDeviceState.Disconnected);
        }

        public void RegisterNotify()
        {
            throw new NotSupportedException("A service and characteristic are required by the HTTP device.");
        }

        public void Write(byte[] data, string characteristicUuid)
        {
            throw new NotSupportedException("A service and characteristic are required by the HTTP device.");
        }

        public class NotifyResponse
        {
            public IEnumerable<IEnumerable<byte>> Data;
        }
    }
}
