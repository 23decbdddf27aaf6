/*
 * Steps reported through OnLockStatus alongside a LockOperation. Values are implicit, running from
 * Connecting at 1 to UserOSAction at 32.
 */
namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public enum LockStep
    {
        Unknown = 0,
        Connecting,
        NotificationSubscribe,
        GetRandomNumber,
        SignIn,
        ChangeKey,
        SetTime,
        OpenDoor,
        GetLogs,
        GetSecondaryLockStatus,
        GetStatus,
        BootLoaderMode,
        SetBleAdvertisingRate,
        SetBatteryAdvertisingUnit,
        AddSecondaryKey,
        ModifySecondaryKey,
        MLockGetCustomData,
        MLockExtenderCommand,
        MLockQReaderCommand,
        MLockOpenServiceDoor,
        /// <summary>
        /// Numbers here do not line up with LockOperation. This step is named SetCustomData where
        /// the operation is UpdateCustomData, and MLockPingNode comes after the assign steps here
        /// but before them in LockOperation.
        /// </summary>
        SetCustomData,
        MLockHubFirmwareUpdate,
        MLockSetMode,
        MLockSetDebugging,
        MLockSetLockerCount,
        MLockGetConfiguration,
        MLockAssignNode,
        MLockUnAssignNode,
        MLockPingNode,
        SetLockSessionDefaultTimeout,
        Reboot,
        Sending,
        UserOSAction
    }
}
