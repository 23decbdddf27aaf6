/*
 * Represents an MLock controller that fronts a chain of doors reached through one BLE device. At
 * construction it decodes the controller's configuration and door count from the advertised
 * manufacturer data. It then builds one virtual MLockDoor per door, each sharing the controller's
 * address, device and adapter but carrying its own index and address offset. It registers
 * controller-only commands and starts the exchange with a random-number request once notifications
 * are on. It also tracks which doors the current key may open: GetCustomDataForCurrentKey resets
 * that state and SetCustomData fills it in.
 */
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks.Commands;
using EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
using EvdaFen.Konnect.Core.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public class MLock : EleLock2
    {
        private static readonly string TAG = typeof(MLock).Name;

        public IEnumerable<MLockDoor> MLockDoors { get; private set; }

        public bool CustomDataRetrieved { get; private set; }

        public int DoorCount { get; private set; }

        private int addressOffset;

        public MLock(ILog logger, ILockInfoCallback lockInfoCallback, LockInfo lockInfo, IDevice device, IBleAdapter bleAdapter, EvdaFen.Konnect.Core.Events.EventManager eventManager) :
            base(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager)
        {
            ResetCharacteristics();


            BuildDoors();
        }

        public override void RegisterLockCommands()
        {
            base.RegisterLockCommands();

            // Commands to be issued by the main mlock controller.
            // Firmware commands will be issued by main controller when updating
            // all of the door firmware
            if (this.Request.LockOperation != LockOperation.UpdateFirmware)
            {
                this.lockCommands.Add(new MLockHubFirmwareUpdateCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockGetCustomDataCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockExtenderCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockOpenServiceDoorCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockSetModeCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockSetDebuggingCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockSetLockerCountCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockQReaderCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockGetConfigurationCommand(this.logger, this.Request, this));
            }
        }

        public void AddRedundentDevice(MLock redundentMlock)
        {
        }

        private void BuildDoors()
        {
            List<MLockDoor> doors = new List<MLockDoor>();

            // Manufacturer data byte 2 holds the packed MLockConfig and byte 3 the number of doors
            // in the daisy chain, capped at the mode's MaxDoors; an unlisted mode gives MaxDoors 0
            // and so a count of 0.
            MLockConfig config = new MLockConfig(this.LockInfo.DeviceInfo.ManufacturerData[2]);

            // Doors added in daisy chain
            int doorCount = Math.Min(this.LockInfo.DeviceInfo.ManufacturerData[3], config.MaxDoors);

            MLockControllerInfo mLockControllerInfo = new MLockControllerInfo
            {
                DoorCount = doorCount
            };

            // DoorCount keeps the real, possibly zero, count, which MLockDoor uses to refuse
            // opening; the loop below still builds at least one door.
            this.DoorCount = doorCount;

            // Always create at least one door, even 0 in daisy chain
            // As controller will handle as if is single device.
            doorCount = Math.Max(1, doorCount);

            // For example, Mode2 allows 16 doors, so an AddressOffset field of 3 gives an offset
            // of 48.
            this.addressOffset = config.MaxDoors * config.AddressOffset;

            this.logger.Info(TAG, "MLock Controller: " + this.LockInfo.DeviceInfo.Name);
            this.logger.Info(TAG, string.Format("MLock Address Offset: {0}", this.addressOffset));
            this.logger.Info(TAG, string.Format("MLock Mode: {0}, Max Doors: {1}, Max Open Doors: {2}", config.Mode, config.MaxDoors, config.MaxOpenDoors));
            this.logger.Info(TAG, string.Format("MLock Creating {0} virtual doors", doorCount));

            for (int i = 0; i < doorCount; i++)
            {
                try
                {
                    var di = new DeviceInfo(this.LockInfo.DeviceInfo.Address, this.LockInfo.Name, this.LockInfo.DeviceInfo.ManufacturerData, this.LockInfo.DeviceInfo.Rssi);
                    // Door indexes passed to LockInfoMLock start at 1, matching
                    // MLockDoor.LockIndex; each door gets its own DeviceInfo built from the
                    // controller's address, name, manufacturer data and RSSI.
                    var virtualLockInfo = new LockInfoMLock((i + 1), this.addressOffset, di, mLockControllerInfo);

                    var door = new MLockDoor(this, i, this.addressOffset, this.logger, this.LockInfoCallback, virtualLockInfo, this.device, this.bleAdapter, this.EventManager);
                    doors.Add(door);
                }
                catch (Exception ex)
                {
                    // A door that fails to construct is logged and skipped, so MLockDoors can hold
                    // fewer doors than were counted.
                    this.logger.Error(TAG, string.Format("Error creating MLock door {0}, {1}", i, ex.Message));
                }
            }

            this.MLockDoors = doors;
        }

        public override void OnNotificationEnabled(string serviceUuid, string characteristicUuid)
        {
            // The delay grows with retries as 200 * retryCount + 1 ms, so 1 ms on the first
            // attempt and 401 ms at retryCount 2. The one-shot timer fires on a thread-pool thread
            // and then sends the random-number request.
            Timer timer = new Timer(200 * retryCount + 1);
            timer.Elapsed += (sender, e) =>
            {
                BleCommand cmd = new GetRandomNumberCommand(this.logger, this.Request, this).Build();

                this.SendCommand(cmd);
            };
            timer.AutoReset = false;
            timer.Start();
        }

        internal void GetCustomDataForCurrentKey(int userId, string key)
        {
            bool currentKeyOnly = true;

            // Resetting CustomDataRetrieved and setting every door's CurrentKeyValid to null marks
            // all doors as unknown until SetCustomData runs with the reply.
            this.CustomDataRetrieved = false;

            this.MLockDoors.ToList().ForEach(door => door.CurrentKeyValid = null);

            MLockGetCustomDataRequest request = new MLockGetCustomDataRequest(null, userId, key, MLockGetCustomDataType.AllForCurrentKey, currentKeyOnly);
            request.Execute(this);
        }

        internal void SetCustomData(Dictionary<int, byte[]> customDataForDoors)
        {
            foreach (MLockDoor door in this.MLockDoors)
            {
                var index = door.LockInfoMLock.DoorIndex;
                // Doors are matched by their DoorIndex; a door absent from the dictionary is
                // marked as not valid for the current key.
                if (customDataForDoors.ContainsKey(index))
                {
                    door.LockInfoMLock.SetCustomData(customDataForDoors[index]);
                    door.CurrentKeyValid = true;
                }
                else
                {
                    door.CurrentKeyValid = false;
                }
            }

            // Important: Called for all doors that support opening
            this.CustomDataRetrieved = true;
        }

        public void Execute(MLockControllerRequest request)
        {
            // Controller requests are executed with no LockId.
            request.LockId = null;
            this.ExecuteLockOperation(request);
        }
    }
}
