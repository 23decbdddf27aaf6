/*
 * Requests custom data of the type named in the request from an MLock hub and gathers the per-door
 * records that the hub sends back over several notifications. Build clears the collected data and
 * sends the command with the data type. Handle adds one entry per data notification, keyed by the
 * door index in byte 1. A completed notification hands the dictionary to the hub lock and to the
 * request's response. A failed notification clears it, fails the result and disconnects. The
 * dictionary is shared between Build and Handle and is cleared at each end point.
 */
using System;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    public class MLockGetCustomDataCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockGetCustomDataCommand).Name;
        private ILog logger;
        private MLockGetCustomDataRequest request;
        private Lock @lock;
        /// <summary>
        /// Maps each door index to that door's data bytes. It is filled across several
        /// notifications, so it lives on the command rather than inside Handle.
        /// </summary>
        private Dictionary<int, byte[]> customData = new Dictionary<int, byte[]>();

        public MLockGetCustomDataCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockGetCustomDataRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            // Clearing here discards anything left from an earlier run of this same command
            // object.
            customData.Clear();
            return new BleCommand
            {
                LockStep = LockStep.MLockGetCustomData,
                Data = new byte[] { Consts.MLOCK_COMMAND_GET_CUSTOMDATA, (byte)request.MLockGetCustomDataType }
            };
        }

        public bool Handle(byte[] data)
        {
            var result = data[0];
            var handled = false;

            var mLockDoor = @lock as MLockDoor;
            // Works on either the hub itself or a door, whose controller hub collects the data.
            var mLock = @lock as MLock ?? mLockDoor.MLockController;

            if (result == Consts.MLOCK_RESULT_GET_CUSTOMDATA)
            {
                // Entries past the hub's door count are dropped; a repeated door index would make
                // Add throw.
                if (customData.Count < mLock.DoorCount)
                {
                    // Byte 1 is the door index and the rest is the data, so a notification {code,
                    // 3, 0x10, 0x20} stores key 3 with {0x10, 0x20}.
                    customData.Add(data[1], data.Skip(2).ToArray());
                }
                handled = true;
            }
            else if (result == Consts.MLOCK_RESULT_GET_CUSTOMDATA_COMPLETED)
            {
                // The hub lock receives the collected data even when no request is attached.
                mLock.SetCustomData(customData);
                // Without a request only the hub is updated, and no result is reported for the
                // operation.
                if (request != null)
                {
                    (request.Result as MLockGetCustomDataResponse).SetCustomData(customData, mLockDoor?.LockIndex);
                    @lock.Result.Success();
                    logger.Debug(TAG, "Finished Retrieving MLock Custom Data");
                    // The connection is dropped when the request asks for it or when no custom
                    // data came back.
                    @lock.OnLockOperationResult(@lock.Result, request.Disconnect || !customData.Any());
                }

                customData.Clear();
                handled = true;
            }
            else if (result == Consts.MLOCK_RESULT_GET_CUSTOMDATA_FAILED)
            {
                customData.Clear();
                @lock.Result.Failed("Error Retrieving MLock Custom Data");
                logger.Debug(TAG, @lock.Result.ErrorMessage);
                // Passes false here, unlike the completed path, whose disconnect flag depends on
                // the request and on whether data arrived.
                @lock.OnLockOperationResult(@lock.Result, false);
                // Failure reports without disconnect, then disconnects explicitly.
                @lock.Disconnect();
                handled = true;
            }

            return handled;
        }
    }
}
