/*
 * Shared connection-state logic for concrete BLE devices. Connect moves the device to Connecting
 * and arms a one-shot timer, and SetDeviceState records each transition and reports it through
 * bleDeviceStateChangedCallback. The timer is disarmed once the device reaches Discovering or
 * Ready, or when Disconnect is called. If the timer fires first, the derived
 * CancelConnectionAttempt runs on a timer thread.
 */
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Common;
using System.Timers;

namespace EvdaFen.Konnect.Core.Ble
{
    public abstract class BleDeviceBase
    {
        static readonly string TAG = typeof(BleDeviceBase).Name;
        protected IBleAdapter bleAdapter;
        protected ILog logger;
        protected bool expectDisconnect;
        public IBleDeviceStateChangedCallback bleDeviceStateChangedCallback;
        /// <summary>
        /// One-shot (AutoReset false); its default 5000 ms interval is replaced by the timeout
        /// given to Connect.
        /// </summary>
        protected Timer connectionTimer;

        protected int MtuSize;

        public DeviceInfo DeviceInfo { get; protected set; }
        public BleDeviceState DeviceState { get; private set; } = BleDeviceState.Disconnected;

        public BleDeviceBase(ILog logger)
        {
            this.logger = logger;
            this.connectionTimer = new Timer(5000)
            {
                AutoReset = false,
            };

            this.connectionTimer.Elapsed += (sender, e) =>
            {
                logger.Error(TAG, "Connection timeout");
                CancelConnectionAttempt();
            };
        }

        public BleDeviceBase(IBleAdapter bleAdapter, ILog logger, DeviceInfo deviceInfo) : this(logger)
        {
            this.bleAdapter = bleAdapter;
            this.DeviceInfo = deviceInfo;
        }

        public abstract void CancelConnectionAttempt();

        public abstract bool IsConnected();

        public virtual void SetDeviceState(BleDeviceState state, string errorCode = null)
        {
            // Repeating the current state does nothing, so the callback never sees a transition
            // from a state to itself.
            if (this.DeviceState == state)
            {
                return;
            }
            // Reaching discovery or readiness ends the connection timeout window.
            if (state == BleDeviceState.Discovering || state == BleDeviceState.Ready)
            {
                this.connectionTimer.Stop();
            }
            var oldState = this.DeviceState;
            this.DeviceState = state;
            // With no callback the state still changes; only the report is lost, and an error is
            // logged.
            if (this.bleDeviceStateChangedCallback != null)
            {
                this.bleDeviceStateChangedCallback.OnDeviceStateChanged(this.DeviceInfo.Address, oldState, state, errorCode);
            }
            else
            {
                logger.Error(TAG, "bleDeviceStateChangedCallback NULL");
            }
        }

        public virtual void Connect(IBleDeviceStateChangedCallback bleDeviceStateChangedCallback, int timeout, int mtuSize)
        {
            MtuSize = mtuSize;

            this.bleDeviceStateChangedCallback = bleDeviceStateChangedCallback;
            // If a connect is already in progress or done, only the callback and MtuSize are
            // updated and the timer is left as it is.
            if (this.DeviceState == BleDeviceState.Connecting || this.DeviceState == BleDeviceState.Ready)
            {
                logger.Debug(TAG, $"Already connecting/connected!");
            }
            else
            {
                this.connectionTimer.Stop();
                this.expectDisconnect = false;
                this.logger.Debug(TAG, $"Connecting to device: {this.DeviceInfo.Address}");
                this.SetDeviceState(BleDeviceState.Connecting);

                // timeout is in milliseconds and must be positive, since System.Timers.Timer
                // rejects an interval of zero or less.
                this.connectionTimer.Interval = timeout;
                this.connectionTimer.Start();
            }
        }

        public virtual void Disconnect(bool expected = true)
        {
            this.connectionTimer.Stop();
            this.SetDeviceState(BleDeviceState.Disconnecting);
        }

        /// <summary>
        /// RegisterNotify and Write here only log; HttpBleDevice calls them first and then does the
        /// real work.
        /// </summary>
        public virtual void RegisterNotify(string serviceUuid, string characteristicUuid)
        {
            logger.Debug(TAG, $"RegisterNotify, Service {serviceUuid}, characteristic {characteristicUuid}");
        }

        public virtual void Write(byte[] data, string serviceUuid, string characteristicUuid)
        {
            logger.Debug(TAG, $"Write = [{data.ToCsv()}] to {serviceUuid} - {characteristicUuid}");
        }
    }
}
