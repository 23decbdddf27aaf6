/*
 * Builds the whole hub configuration as one composite request of queued sub-requests. It opens
 * with a set-configuration-state command carrying 0x01, then sends the door count, one door-table
 * row per entry and a closing state command carrying 0x02, and ends by setting the mode. The
 * DevKit set, for instance, queues 1 + 1 + 8 + 1 + 1 = 12 sub-requests.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockSetConfigurationRequest : CustomOperationRequest
    {
        public MLockSetConfigurationRequest(int lockId, int userId, string key, MLockConfiguration config) : base(lockId, userId, key)
        {
            Add(new MLockExtenderCommandRequest(lockId, userId, key, Consts.MLOCK_HUB_COMMAND_SET_CONFIGURATION_STATE,  new[] { (byte)0x01 }));
            // The door count goes out as a single byte.
            Add(new MLockExtenderCommandRequest(lockId, userId, key, Consts.MLOCK_HUB_COMMAND_SET_NUMBER_OF_DOORS, new[] { (byte)config.DoorCount }));

            foreach (var doorEntry in config.MLockDoorEntries)
            {
                Add(new MLockExtenderCommandRequest(lockId, userId, key, Consts.MLOCK_HUB_COMMAND_SET_DOOR_ENTRY_TABLE, new [] { doorEntry.DoorNumber, doorEntry.ColumnLinkAddress, doorEntry.ColumnDoorNumber, doorEntry.ColumnLocation, doorEntry.RowLocation }));
            }
            Add(new MLockExtenderCommandRequest(lockId, userId, key, Consts.MLOCK_HUB_COMMAND_SET_CONFIGURATION_STATE, new[] { (byte)0x02 }));
            Add(new MLockSetModeRequest(lockId, userId, key, config.MLockMode));
        }

        /// <summary>
        /// Lock ids are reset before the run; only an MLockDoor is accepted, and the whole sequence
        /// goes to its controller.
        /// </summary>
        public override bool Execute(Lock.Locks.Lock @lock)
        {
            ResetLockIds();
            Result = new MLockSetConfigurationResult(this);
            (@lock as Locks.MLockDoor)?.MLockController.Execute(this);
            return true;
        }
    }
}
