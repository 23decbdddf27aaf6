/*
 * Gives async request/response access to one BLE device on top of its callback interface. The
 * device reports state changes, enabled notifications and notification data through a
 * BleDeviceStateChangedCallback into the Emit methods, which record them in shared fields.
 * Connect, RegisterForNotify and WriteAndWaitForNotification poll those fields with SpinWait on a
 * pool thread until the expected change appears or a timeout passes. An exchange therefore needs
 * Connect first, then RegisterForNotify before the write whose reply is awaited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using EvdaFen.Konnect.Core.Ble.Events;
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.Konnect.Core.Ble
{
    /// <summary>
    /// One entry per characteristic with notifications enabled; Data holds the latest value
    /// received, and null means nothing has arrived since the entry was added or last cleared.
    /// </summary>
    internal class Notification
    {
        public string ServiceUuid { get; set; }
        public string CharacteristicUuid { get; set; }
        public byte[] Data { get; set; }
    }

    public class BlePeripheral
    {
        public delegate void DeviceStateChangedHandler(object sender, DeviceStateChangedEventArgs e);
        public delegate void NotificationEnabledHandler(object sender, OnNotificationEnabledEventArgs e);
        public delegate void NotificationHandler(object sender, OnNotificationEventArgs e);

        private readonly BleDeviceStateChangedCallback wrapper;
        private readonly IBleDevice bleDevice;
        private List<Notification> notifications = new List<Notification>();
        private BleDeviceState state;
        private readonly object notificationsLock = new object();
        /// <summary>
        /// Set by EmitOnDeviceStateChanged and cleared by Connect, so Connect's wait reacts only to
        /// reports made after its own connect request.
        /// </summary>
        private volatile bool stateReported;

        public event DeviceStateChangedHandler OnDeviceStateChanged;
        public event NotificationEnabledHandler OnNotificationEnabled;
        public event NotificationHandler OnNotification;


        private BlePeripheral()
        {
            this.wrapper = new BleDeviceStateChangedCallback(this);
        }

        public BlePeripheral(IBleDevice bleDevice) : this()
        {
            this.bleDevice = bleDevice;
        }

        public BlePeripheral(BleAdapterEventWrapper bleAdapter, string address) : this()
        {
            this.bleDevice = bleAdapter.GetDeviceByAddress(address);
        }

        /// <summary>
        /// Resolves true only if the device reports Ready within timeout milliseconds. A
        /// Disconnected report or the timeout yields false, while Error and the in-between states
        /// keep it waiting, so with the default of 10000 a device stuck in Connecting gives false
        /// after about 10 s.
        /// </summary>
        public async Task<bool> Connect(int timeout = 10000)
        {
            if (this.bleDevice.IsConnected())
            {
                this.Disconnect();
            }
            // Entries from an earlier connection are dropped, so each characteristic has to be
            // registered again after reconnecting.
            lock (this.notificationsLock)
            {
                this.notifications.Clear();
            }
            bool result = false;
            // Reset after the optional Disconnect above, whose own state reports would otherwise
            // end the wait at once.
            this.stateReported = false;
            this.bleDevice.Connect(this.wrapper, timeout);
            await Task.Run(() =>
            {
                SpinWait.SpinUntil(() =>
                {
                    if (!this.stateReported)
                    {
                        return false;
                    }
                    switch (this.state)
                    {
                        case BleDeviceState.Ready:
                            result = true;
                            return true;
                        case BleDeviceState.Disconnected:
                            return true;
                        default:
                            return false;
                    }
                }, timeout);
            });
            return result;
        }


        /// <summary>
        /// The device write runs on a one-shot timer after 500 ms and the caller waits at most 1000
        /// ms for it, so every Write takes at least half a second. If the device write is still
        /// running at 1000 ms, the task completes before it does.
        /// </summary>
        public async Task Write(byte[] data, string serviceUuid, string characteristicUuid)
        {
            bool done = false;

            var delay = 500;
            var timer = new System.Timers.Timer(delay)
            {
                AutoReset = false
            };
            timer.Elapsed += (s, a) =>
            {
                this.bleDevice.Write(data, serviceUuid, characteristicUuid);
                done = true;
            };
            timer.Start();

            await Task.Run(() =>
            {
                SpinWait.SpinUntil(() =>
                {
                    return done;
                }, delay * 2);
            });
        }

        /// <summary>
        /// Clears any earlier reply for the characteristic before writing, then waits up to 5000 ms
        /// for a new one and returns an empty array if none arrives. A device that reports its
        /// reply during Write, as HttpBleDevice does, has it stored before the wait begins.
        /// </summary>
        public async Task<byte[]> WriteAndWaitForNotification(byte[] data, string serviceUuid, string characteristicUuid)
        {
            byte[] result = new byte[0];
            await this.RegisterForNotify(serviceUuid, characteristicUuid);
            await this.Write(data, serviceUuid, characteristicUuid);

            await Task.Run(() =>
            {
                SpinWait.SpinUntil(() =>
                {
                    var notification = this.GetNotification(serviceUuid, characteristicUuid);
                    if (notification?.Data != null)
                    {
                        result = notification.Data;
                        return true;
                    }
                    return false;
                }, 5000);
            });
            return result;
        }

        private Notification GetNotification(string serviceUuid, string characteristicUuid)
        {
            lock (this.notificationsLock)
            {
                // Service and characteristic strings must match exactly, including case.
                return this.notifications.FirstOrDefault(x => x.ServiceUuid == serviceUuid && x.CharacteristicUuid == characteristicUuid);
            }
        }

        /// <summary>
        /// For an unregistered characteristic it asks the device to enable notifications and waits
        /// up to 5000 ms for EmitOnNotificationEnabled to add the entry; it returns without error
        /// if none appears. A registered one only has its old data cleared.
        /// </summary>
        public async Task RegisterForNotify(string serviceUuid, string characteristicUuid)
        {
            var notification = this.GetNotification(serviceUuid, characteristicUuid);
            if (notification == null)
            {
                this.bleDevice.RegisterNotify(serviceUuid, characteristicUuid);

                await Task.Run(() =>
                {
                    SpinWait.SpinUntil(() =>
                    {
                        notification = GetNotification(serviceUuid, characteristicUuid);
                        return (notification != null);
                    }, 5000);
                });
            }
            else
            {
                notification.Data = null;
            }
        }

        public void Disconnect()
        {
            this.bleDevice.Disconnect(true);
        }


        internal void EmitOnDeviceStateChanged(string address, BleDeviceState oldState, BleDeviceState state, string errorCode = null)
        {
            // state is written before the volatile stateReported flag, so a reader that sees the
            // flag also sees this state.
            this.state = state;
            this.stateReported = true;
            var emitOnDeviceStateEventArgs = new DeviceStateChangedEventArgs
            {
                Address = address,
                OldState = oldState,
                State = state,
                ErrorCode = errorCode
            };
            this.OnDeviceStateChanged?.Invoke(this, emitOnDeviceStateEventArgs);
        }

        internal bool EmitOnNotification(string serviceUuid, string characteristicUuid, byte[] value)
        {
            var notification = GetNotification(serviceUuid, characteristicUuid);
            // Data is kept only for registered characteristics; the event is raised either way.
            if (notification != null)
            {
                notification.Data = value;
            }
            var emitOnNotificationEventArgs = new OnNotificationEventArgs
            {
                ServiceUuid = serviceUuid,
                CharacteristicUuid = characteristicUuid,
                Value = value
            };
            this.OnNotification?.Invoke(this, emitOnNotificationEventArgs);
            return true;
        }

        internal void EmitOnNotificationEnabled(string serviceUuid, string characteristicUuid)
        {
            var notification = GetNotification(serviceUuid, characteristicUuid);
            // A first enable adds the entry that RegisterForNotify is waiting for; a repeat clears
            // its data instead.
            if (notification == null)
            {
                lock (this.notificationsLock)
                {
                    this.notifications.Add(new Notification
                    {
                        ServiceUuid = serviceUuid,
                        CharacteristicUuid = characteristicUuid
                    });
                }
            }
            else
            {
                notification.Data = null;
            }

            var emitOnNotificationEnabledEventArgs = new OnNotificationEnabledEventArgs
            {
                ServiceUuid = serviceUuid,
                CharacteristicUuid = characteristicUuid
            };
            this.OnNotificationEnabled?.Invoke(this, emitOnNotificationEnabledEventArgs);
        }

    }
}
