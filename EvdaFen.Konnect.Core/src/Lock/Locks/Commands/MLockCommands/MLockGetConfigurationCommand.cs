/*
 * Reads the lock's locker configuration, which the hub returns as one header reply followed by one
 * reply per locker. Build clears the locker count and the collected entries, so a reused command
 * starts empty. Handle stores the locker count from the header, or fails the operation with a
 * status name. Each locker reply is mapped to a door's lock id and collected. Once the locker
 * number reaches the stored count, the array is placed on the lock's result and the operation is
 * reported complete.
 */
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands
{
    public class MLockGetConfigurationCommand : ILockCommand
    {
        private static readonly string TAG = typeof(MLockGetConfigurationCommand).Name;
        private ILog logger;
        private MLockGetConfigurationRequest request;
        private Lock @lock;
        /// <summary>
        /// Set from the header reply and compared with each locker number to detect the last
        /// locker.
        /// </summary>
        public int LockerCount { get; private set; }
        private List<MLockLockerConfiguration> Configuration = new List<MLockLockerConfiguration>();
        /// <summary>
        /// Indexed directly by the status byte of the header reply, so status 1 is "Success".
        /// </summary>
        private readonly string[] responses = new string[]
        {
            "Unknown",
            "Success",
            "AnotherCommandInProgress",
            "NoConfiguration"
        };


        public MLockGetConfigurationCommand(ILog logger, LockOperationRequest request, Lock @lock)
        {
            this.logger = logger;
            this.request = request as MLockGetConfigurationRequest;
            this.@lock = @lock;
        }

        public BleCommand Build()
        {
            LockerCount = 0;
            Configuration.Clear();
            return new BleCommand
            {
                LockStep = LockStep.MLockGetConfiguration,
                Data = new byte[] { Consts.MLOCK_COMMAND_GET_CONFIGURATION }
            };
        }

        public bool Handle(byte[] data)
        {
            var handled = false;

            var result = data[0];

            if (result == Consts.MLOCK_RESULT_GET_CONFIGURATION)
            {
                // Status 1 means success, and data[2] then holds the number of lockers. Any other
                // status ends the operation as failed.
                if (data[1] != 0x01)
                {
                    var error = responses[data[1]];
                    logger.Debug(TAG, $"Get Configuration Failed: {error}");
                    @lock.Result.Failed(error);
                    @lock.OnLockOperationResult(@lock.Result, true);
                }
                else
                {
                    LockerCount = data[2];
                }

                handled = true;
            }
            else if (result == Consts.MLOCK_RESULT_GET_CONFIGURATION_LOCKER)
            {
                // Lockers are matched to doors by LockIndex. First throws if no door of the MLock
                // has this index.
                var lockerNumber = (int)data[1];
                var lockId = (@lock as MLock).MLockDoors.First(x => x.LockIndex == lockerNumber).LockInfo.Id;
                Configuration.Add(new MLockLockerConfiguration(data, lockId));

                // With a count of 3, the entry for locker 3 completes the result. If no header set
                // a count, the first locker reply completes it.
                if (lockerNumber >= LockerCount)
                {
                    @lock.Result.Success();
                    ((MLockGetConfigurationResult)@lock.Result).Configuration = Configuration.ToArray();
                    logger.Debug(TAG, "MLock Configuration Received");
                    @lock.OnLockOperationResult(@lock.Result, true);
                }
                handled = true;
            }

            return handled;
        }
    }
}
