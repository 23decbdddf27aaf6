/*
 * Represents one virtual door behind an MLock controller, sharing the controller's BLE device and
 * adapter while carrying its own LockInfoMLock with a door index and address offset. It adds
 * door-level commands, routes door requests to ExecuteLockOperation, and refuses to open when the
 * controller counted no doors. Closure is detected from header data: ProcessHeader takes the
 * random number from LockInfoMLock and reports the door closed once an open door's LockOpen flag
 * is no longer true.
 */
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Lock.Locks.Commands;
using EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
using EvdaFen.Konnect.Core.Logging;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public class MLockDoor : EleLock2
    {
        private static readonly string TAG = typeof(MLockDoor).Name;

        public MLock MLockController { get; }

        public int LockIndex { get; }

        private readonly int addressOffset;

        public LockInfoMLock LockInfoMLock
        {
            get
            {
                // Null if LockInfo is replaced by something other than a LockInfoMLock; the
                // constructor and OnExpectedLockFound here only supply LockInfoMLock.
                return this.LockInfo as LockInfoMLock;
            }
        }

        /// <summary>
        /// Null while unknown, as MLock sets it before custom data is requested; true or false once
        /// MLock.SetCustomData has matched this door.
        /// </summary>
        public bool? CurrentKeyValid { get; set; }

        public MLockDoor(
            MLock MLockController,
            int lockIndex,
            int addressOffset,
            ILog logger,
            ILockInfoCallback lockInfoCallback,
            LockInfoMLock lockInfo,
            IDevice device,
            IBleAdapter bleAdapter,
            EvdaFen.Konnect.Core.Events.EventManager eventManager) :
            base(logger, lockInfoCallback, lockInfo, device, bleAdapter, eventManager)
        {
            ResetCharacteristics();

            this.MLockController = MLockController;
            this.addressOffset = addressOffset;
            // The zero-based position from MLock becomes a one-based LockIndex, matching the index
            // given to LockInfoMLock.
            this.LockIndex = lockIndex + 1;

            this.logger.Verbose(TAG, string.Format("Virtual MLock Lock Created {0} ({1})", this.LockInfoMLock.Name, this.LockInfoMLock.Id));
        }

        public override void RegisterLockCommands()
        {
            base.RegisterLockCommands();

            if (this.Request.LockOperation != LockOperation.UpdateFirmware)
            {
                this.lockCommands.Add(new MLockGetCustomDataCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockExtenderCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new SetCustomDataCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockAssignNodeCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockUnAssignNodeCommand(this.logger, this.Request, this));
                this.lockCommands.Add(new MLockPingNodeCommand(this.logger, this.Request, this));
            }
        }

        public override void MonitorLockForClosure()
        {
            // With no closure detection the connection ends at once; otherwise StartScanForLock is
            // used.
            if (this.Request.LockClosureDetectionMethod == LockClosureDetectionMethod.None)
            {
                logger.Debug(TAG, "Lock Closue Detection not required, disconnecting.");
                this.Disconnect();
                return;
            }

            this.StartScanForLock();
        }

        public override void OnExpectedLockFound(DeviceInfo deviceInfo)
        {
            // During a firmware update the lock info is rebuilt with index 0 instead of this
            // door's index, and no controller info is passed.
            int lockIndex = this.Request.LockOperation == LockOperation.UpdateFirmware ? 0 : this.LockIndex;
            this.UpdateLockInfo(new LockInfoMLock(lockIndex, addressOffset, deviceInfo, null));
        }

        protected override void ProcessHeader()
        {
            // Set random number in BleController, further encryption/decryption
            // handled by the BleController.
            this.RandomNumber = this.LockInfoMLock.GetRandomNumber();

            if (this.IsOpen)
            {
                // IsOpen and LockOpen will be updated by the main controller's staus requests
                if (!this.LockInfoMLock.LockOpen.GetValueOrDefault())
                {
                    // A null LockOpen counts as closed, since GetValueOrDefault gives false. The
                    // door then stops scanning, adds a locked event when an EventManager exists,
                    // and reports closure.
                    this.IsOpen = false;
                    this.bleAdapter.StopScan(StopScanReason.ExpectedLockFound);
                    this.logger.Debug(TAG, "Lock Closed");
                    if (this.EventManager != null)
                    {
                        this.EventManager.AddDoorLockedEvent((int)this.lockOpenRequest.LockId, this.lockOpenRequest.DoorId, null);
                    }
                    this.OnLockClosed(this.LockInfo.Id, null);
                }
            }
        }

        public void Execute(MLockGetCustomDataRequest request)
        {
            this.ExecuteLockOperation(request);
        }

        public void Execute(MLockAssignNodeRequest request)
        {
            this.ExecuteLockOperation(request);
        }

        public void Execute(MLockUnAssignNodeRequest request)
        {
            this.ExecuteLockOperation(request);
        }

        public void Execute(MLockPingNodeRequest request)
        {
            this.ExecuteLockOperation(request);
        }

        public override void Execute(LockOpenRequest request)
        {
            // With zero doors counted by the controller, the request fails at once through its own
            // Result without calling base.Execute.
            if (this.MLockController.DoorCount == 0)
            {
                this.Result = request.Result;
                this.Result.Failed("No MLock Doors, check configuration/connections");
                this.OnLockOperationResult(this.Result, true);
            }
            else
            {
                base.Execute(request);
            }
        }

   }
}
