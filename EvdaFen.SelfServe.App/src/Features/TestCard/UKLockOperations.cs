using System.Security.Cryptography;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    /// <summary>
    /// Builds the test card's dynamic locker requests for one lock, signed in with its controller
    /// key. A secondary key sent to the lock is encrypted as one AES-128 block (ECB, no padding)
    /// under the lock's encryption key, and goes to the app's free door or engineer slot.
    /// </summary>
    public class UKLockOperations
    {
        private readonly LockInfo lockInfo;
        private readonly string controllerKey;
        private readonly string encryptionKey;
        private readonly string freeDoorKey;
        private readonly string engineerKey;

        public UKLockOperations(LockInfo lockInfo, string controllerKey, string encryptionKey, string freeDoorKey, string engineerKey)
        {
            this.lockInfo = lockInfo;
            this.controllerKey = controllerKey;
            this.encryptionKey = encryptionKey;
            this.freeDoorKey = freeDoorKey;
            this.engineerKey = engineerKey;
        }

        /// <summary>
        /// Sets the door's size and state (group 0) and puts the free door and engineer keys on
        /// the lock.
        /// </summary>
        public LockOperationRequest DynamicInit(DoorSize doorSize, DynamicState dynamicState)
        {
            var customData = new UKCustomData
            {
                DynamicState = dynamicState,
                DoorSize = doorSize,
                GroupId = 0
            };

            return new CustomOperationBuilder(lockInfo.Id, 0, controllerKey)
                .WithCustomData(customData)
                .WithSecondaryKey(SecondaryKeySlots.FreeDoorKey, EncryptKey(freeDoorKey))
                .WithSecondaryKey(SecondaryKeySlots.EngineerKey, EncryptKey(engineerKey))
                .Build();
        }

        /// <summary>
        /// Marks the door as holding a delivery for the group, keeping its size, and opens it for
        /// the driver when asked.
        /// </summary>
        public LockOperationRequest DriverDeliver(int groupId, bool openDoor)
        {
            var customData = CurrentCustomData();
            customData.DynamicState = DynamicState.ContainsDelivery;
            customData.GroupId = (short)groupId;

            return WithCustomData(customData, openDoor);
        }

        /// <summary>
        /// Opens the door for the driver to take the delivery back and makes it available again.
        /// </summary>
        public LockOperationRequest DriverUndoDelivery()
        {
            var customData = CurrentCustomData();
            customData.DynamicState = DynamicState.AvailableForDynamic;
            customData.GroupId = 0;

            return WithCustomData(customData, true);
        }

        /// <summary>
        /// Opens the door for the driver to take the return and makes it available again: the same
        /// request as taking a delivery back.
        /// </summary>
        public LockOperationRequest DriverCollectReturn()
        {
            return DriverUndoDelivery();
        }

        /// <summary>
        /// Opens the door for the driver to put the return back and marks it as holding a return
        /// again.
        /// </summary>
        public LockOperationRequest DriverUndoCollect()
        {
            var customData = CurrentCustomData();
            customData.DynamicState = DynamicState.ContainsReturn;

            return WithCustomData(customData, true);
        }

        private UKCustomData CurrentCustomData()
        {
            var customData = new UKCustomData();
            customData.Set(lockInfo.CustomData);
            return customData;
        }

        /// <summary>
        /// One custom data byte travels with the sign-in: with an open it rides on the open,
        /// without one it is written on its own.
        /// </summary>
        private LockOperationRequest WithCustomData(UKCustomData customData, bool openDoor)
        {
            if (!openDoor)
            {
                return new UpdateCustomDataRequest(lockInfo.Id, 0, controllerKey, customData);
            }

            return new CustomOperationBuilder(lockInfo.Id, 0, controllerKey)
                .WithCustomData(customData)
                .WithOpen()
                .Build();
        }

        private string EncryptKey(string key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = LockUtils.GetBytes(encryptionKey);
                return LockUtils.AsHexString(aes.EncryptEcb(LockUtils.GetBytes(key), PaddingMode.None));
            }
        }
    }
}
