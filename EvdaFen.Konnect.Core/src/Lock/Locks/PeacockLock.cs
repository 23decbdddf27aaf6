/*
 * Drives a Peacock lock through opening, closure detection and log retrieval. After the lock
 * reports unlocked, MonitorLockForClosure drops the connection and scans. When OnDeviceFound sees
 * the lock's own address again, it reports the door closed and reconnects with LockOperation set
 * to GetLogs. OnNotification then uses the same sign-in reply either to request logs or to open
 * the door, collects log records, and disconnects once the lock signals that the log transfer
 * ended.
 */
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Common;
using System;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public class PeacockLock : Lock, IScanningCallback
    {
        private static readonly string TAG = typeof(PeacockLock).Name;

        public PeacockLock(ILog logger, ILockInfoCallback lockInfoCallback, LockInfo lockInfo,
                           IDevice device, IBleAdapter bleAdapter, EvdaFen.Konnect.Core.Events.EventManager eventManager)
            : base(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager)
        {
        }

        public override void MonitorLockForClosure()
        {
            this.bleDevice?.Disconnect(true);

            // Scanning starts 500 ms after the disconnect on a one-shot timer; if Bluetooth is
            // unavailable, the door is reported closed with that reason instead.
            System.Timers.Timer monitorForLockTimer = new System.Timers.Timer(500);
            monitorForLockTimer.Elapsed += (sender, e) =>
            {
                this.logger.Debug(TAG, "Scanning for Peacock Lock...");
                var scanOptions = new ScanOptions();

                try
                {
                    this.bleAdapter.StartScan(scanOptions, this);
                }
                catch (BluetoothNotAvailableException)
                {
                    string reason = LockCloseReasons.GetReason(ReasonCode.BleUnavailable);
                    this.logger.Debug(TAG, reason);
                    this.EventManager?.AddDoorLockedEvent((int)this.lockOpenRequest.LockId, this.lockOpenRequest.DoorId, reason);
                    this.OnLockClosed(this.LockInfo.Id, reason);
                }
            };
            monitorForLockTimer.AutoReset = false;
            monitorForLockTimer.Start();
        }

        public void OnDeviceFound(DeviceInfo deviceInfo)
        {
            // Only the lock being monitored counts; other devices found by the scan are ignored.
            if (deviceInfo.Address == this.LockInfo.DeviceInfo.Address)
            {
                bleAdapter.StopScan(StopScanReason.ExpectedLockFound);

                this.logger.Debug(TAG, "Lock Closed");
                this.EventManager?.AddDoorLockedEvent((int)this.lockOpenRequest.LockId, this.lockOpenRequest.DoorId, null);
                this.OnLockClosed(this.LockInfo.Id, null);

                this.GetLogs();
            }
        }

        private void GetLogs()
        {
            this.LockOperation = LockOperation.GetLogs;
            // retryCount is reset so the reconnect for logs starts from zero retries.
            this.retryCount = 0;
            this.bleDevice?.Connect(this, this.Strategy.PeripheralConnectionTimeout);
        }

        public override bool OnNotification(string serviceUuid, string characteristicUuid, byte[] value)
        {
            // Notifications the base Lock handles are not processed here.
            if (base.OnNotification(serviceUuid, characteristicUuid, value))
            {
                return true;
            }

            byte resultCode = value[0];
            if (resultCode == Consts.LOCK_RESULT_SIGNIN_OK || resultCode == Consts.LOCK_RESULT_CHANGEKEY)
            {
                // The same sign-in reply starts the log download when the lock is in GetLogs mode
                // and opens the door otherwise; if the log command cannot be sent, the connection
                // is closed.
                if (this.LockOperation == LockOperation.GetLogs)
                {
                    if (!this.sendCommand_GetLogs(Consts.LOCK_COMMAND_GET_LOGS))
                    {
                        this.Disconnect();
                    }
                }
                else
                {
                    this.sendCommand_OpenDoor();
                }
            }
            else if (resultCode == Consts.LOCK_RESULT_UNLOCKED)
            {
                // Unlocked starts closure monitoring, which leads back through OnDeviceFound to
                // the log download.
                this.MonitorLockForClosure();
            }
            else if (resultCode == Consts.LOCK_RESULT_GET_LOGS)
            {
                // Event id is read at byte 1, log id at offset 2 and user id at offset 6. rawData
                // is the uppercase hex of every byte after the result code, so bytes 0x0A 0xFF
                // give "0AFF".
                LockLog log = new LockLog();
                log.eventId = value[1];
                log.logId = LockUtils.GetInt(value, 2);
                log.userId = LockUtils.GetInt(value, 6);
                log.rawData = BitConverter.ToString(value.Skip<byte>(1).ToArray()).Replace("-", string.Empty);
                this.logger.Debug(TAG, string.Format("Log: {0}", log.logId));
                this.LockLogs.Add(log);
            }
            else if (resultCode == Consts.LOCK_RESULT_GET_LOGS_COMPLETE || resultCode == Consts.LOCK_RESULT_GET_LOGS_ERROR)
            {
                if (resultCode == Consts.LOCK_RESULT_GET_LOGS_ERROR)
                {
                    this.logger.Debug(TAG, "Error getting logs");
                }

                // Completion and error both disconnect after 250 ms.
                System.Timers.Timer disconnectTimer = new System.Timers.Timer(250);
                disconnectTimer.Elapsed += (sender, e) =>
                {
                    this.bleDevice?.Disconnect(true);
                };
                disconnectTimer.AutoReset = false;
                disconnectTimer.Start();
            }

            // False is returned even when a code was acted on here.
            return false;
        }

        public void OnStart()
        {

        }

        public void OnStop(StopScanReason stopScanReason)
        {

        }
    }
}
