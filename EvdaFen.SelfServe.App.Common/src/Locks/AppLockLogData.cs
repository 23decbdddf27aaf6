using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.SelfServe.App.Common.Locks
{
    /// <summary>
    /// What analytics records about one lock seen in a scan or while processing the scan.
    /// </summary>
    public class AppLockLogData
    {
        public int LockId { get; }
        public bool MasterKeyAvailable { get; }
        public Semver FirmwareVersion { get; }
        public DynamicLockerState DynamicState { get; }
        public AppLockState LockState { get; }

        /// <summary>
        /// True when the scan was asked to look for this lock.
        /// </summary>
        public bool Targetted { get; }

        public AppLockLogData(int lockId, bool masterKeyAvailable, Semver firmwareVersion, DynamicLockerState dynamicState, AppLockState lockState, bool targetted = false)
        {
            LockId = lockId;
            MasterKeyAvailable = masterKeyAvailable;
            FirmwareVersion = firmwareVersion;
            DynamicState = dynamicState;
            LockState = lockState;
            Targetted = targetted;
        }
    }
}
