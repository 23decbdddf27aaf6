/*
 * Provides a BLE adapter backed by an HTTP service. While a scan runs it polls GET /scan every 250
 * ms and reports each JSON-listed device that the base class accepts, paired with an HttpBleDevice
 * that uses this adapter's Client. The radio state is fixed at On and is reported shortly after a
 * callback is registered.
 */
using System;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using System.Timers;
using System.Collections.Generic;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.Konnect.Core.Ble
{
    public class HttpBleAdapter : BleAdapterBase, IBleAdapter
    {
        private static readonly string TAG = typeof(HttpBleAdapter).Name;
        private readonly string baseUrl;

        public HttpClient Client { get; }

        /// <summary>
        /// Milliseconds to sleep before reporting each accepted device; zero or less means no
        /// pause.
        /// </summary>
        public int OnDeviceFoundDelay { get; }

        public HttpBleAdapter(ILog logger, string baseUrl, int onDeviceFoundDelay) : this(logger, baseUrl)
        {
            this.OnDeviceFoundDelay = onDeviceFoundDelay;
        }

        public HttpBleAdapter(ILog logger, string baseUrl) : base(logger, null)
        {
            this.Client = new HttpClient
            {
                BaseAddress = new Uri(baseUrl)
            };
            this.bleState = BleState.On;
            this.baseUrl = baseUrl;
        }

        private System.Timers.Timer scanTimer;

        public override void SetStateChangeCallback(IBleStateChangedCallback callback)
        {
            base.SetStateChangeCallback(callback);
            // A 50 ms one-shot timer delivers the state on a timer thread after this method has
            // returned.
            var timer = new System.Timers.Timer(50)
            {
                AutoReset = false
            };
            timer.Elapsed += (sender, e) =>
            {
                // Emit asynchronously
                this.bleStateChangedCallback?.OnChanged(this.bleState);
            };
            timer.Start();
        }

        public override void DoStartScan()
        {
            // A new one-shot timer per scan. Each poll restarts it only after finishing and only
            // while IsScanning holds, so polls never overlap and a stopped scan ends after its
            // current poll.
            this.scanTimer = new System.Timers.Timer(250);
            this.scanTimer.Elapsed += async (sender, e) =>
            {
                try
                {
                    var responseString = await Client.GetStringAsync("/scan");
                    IEnumerable<DeviceInfo> response = JsonConvert.DeserializeObject<IEnumerable<DeviceInfo>>(responseString);
                    foreach (var d in response)
                    {
                        if (this.CanAddDevice(d))
                        {
                            if (this.OnDeviceFoundDelay > 0)
                            {
                                Thread.Sleep(this.OnDeviceFoundDelay);
                            }
                            this.OnDeviceFound(d, new HttpBleDevice(this, this.logger, d));
                        }
                    }
                }
                catch (Exception)
                {
                    // A failed poll is skipped; the next poll is still scheduled below.
                }

                if (this.IsScanning)
                {
                    this.scanTimer.Start();
                }
            };
            this.scanTimer.AutoReset = false;
            this.scanTimer.Start();
        }

        public override void DoStopScan()
        {
            this.scanTimer?.Stop();
        }

        protected override bool HasAccessToBLEAddresses()
        {
            return false;
        }

        /// <summary>
        /// The copy shares the base URL but uses the two-argument constructor, so its
        /// OnDeviceFoundDelay is 0.
        /// </summary>
        public IBleAdapter Create()
        {
            return new HttpBleAdapter(this.logger, this.baseUrl);
        }
    }
}
