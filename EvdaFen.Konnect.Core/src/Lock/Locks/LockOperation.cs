/*
 * Operations that can be run on a lock. The members after Unknown number consecutively from 1, so
 * Open is 1 and Reboot is 25.
 */
namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public enum LockOperation
    {
        /// <summary>
        /// Inserting a member mid-list shifts every later value, wherever values are stored or
        /// compared as numbers.
        /// </summary>
        Unknown = 0,
        Open,
        CheckDoorStatus,
        GetLogs,
        ChangeAccessCode,
        UpdateFirmware,
        ChangeBleAdvertisingRate,
        UpdateCustomData,
        AddSecondaryKey,
        ModifySecondaryKey,
        SetBatteryAdvertisingUnit,
        Custom,
        SetLockSessionDefaultTimeout,
        MLockGetCustomData,
        MLockExtenderCommand,
        MLockQReaderCommand,
        MLockOpenServiceDoor,
        MLockHubFirmwareUpdate,
        MLockSetMode,
        MLockSetDebugging,
        MLockSetLockerCount,
        MLockGetConfiguration,
        MLockPingNode,
        MLockAssignNode,
        MLockUnAssignNode,
        Reboot
    }
}
