using System;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Events;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;
using Task = System.Threading.Tasks.Task;

namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// A lock found by a discovery scan, with what its advert told (id, firmware, battery, door
    /// state and, for dynamic locks, the dynamic state and door size). Operations run through the
    /// lock manager of the scan that found it; the door closing is reported through Closed for as
    /// long as that manager watches the lock.
    /// </summary>
    public class AppLockModel : IAppLockModel
    {
        private static readonly string TAG = typeof(AppLockModel).Name;

        private readonly LockInfo lockInfo;
        private readonly LockManagerEventWrapper lockManager;
        private readonly ILog logger;
        private AppLockState state;

        public event EventHandler<AppLockStateChangedEventArgs> StateChanged;
        public event EventHandler<AppLockClosedEventArgs> Closed;
        public event EventHandler<AppLockOpenedEventArgs> Opened;
        public event EventHandler<AppLockOperationSuccessEventArgs> Success;

        public AppLockModel(LockInfo lockInfo, LockManagerEventWrapper lockManager, ILog logger)
        {
            this.lockInfo = lockInfo;
            this.lockManager = lockManager;
            this.logger = logger;
            this.state = lockInfo.LockOpen == null ? AppLockState.Unknown : lockInfo.LockOpen.Value ? AppLockState.Open : AppLockState.Closed;

            if (lockInfo.LockCapabilities.Contains(LockCapabilities.Dynamic))
            {
                var customData = new DynamicCustomData(lockInfo.CustomData);
                DynamicState = customData.DynamicState;
                DoorSize = customData.DoorSize;
            }

            lockManager.OnLockClosed += LockManager_OnLockClosed;
        }

        public int Id => lockInfo.Id;

        public string Name => lockInfo.Name;

        public string LockType => lockInfo.LockType.ToString();

        public string FirmwareVersion => lockInfo.FirmwareVersion?.ToString();

        public Semver FirmwareVersionSemver => lockInfo.FirmwareVersion;

        public string Address => lockInfo.DeviceInfo.Address;

        public int Rssi => lockInfo.DeviceInfo.Rssi;

        public OTAFirmwareType FirmwareType => lockInfo.OTAFirmwareType;

        /// <summary>
        /// The weakest battery as a percentage, e.g. "85%"; null when the advert carries none.
        /// </summary>
        public string CurrentBatteryLevel
        {
            get
            {
                var level = lockInfo.BatteryLevels?.Any() == true ? lockInfo.BatteryLevels.UserBatteryLevel : null;
                return level == null ? null : $"{level.Percentage}%";
            }
        }

        /// <summary>
        /// NotDynamic for a lock without the Dynamic capability.
        /// </summary>
        public DynamicLockerState DynamicState { get; }

        public DoorSize DoorSize { get; }

        public AppLockState State
        {
            get => state;
            set
            {
                if (state == value)
                {
                    return;
                }

                state = value;
                StateChanged?.Invoke(this, new AppLockStateChangedEventArgs());
            }
        }

        /// <summary>
        /// Sends the operation's request to this lock and waits for its result. An operation that
        /// opens the door moves State to Opening, then to Open with Opened raised once the door
        /// opens. Throws AppLockOperationFailedException with the lock's error when the operation
        /// does not complete or no result comes in time.
        /// </summary>
        public async Task Execute(ILockOperation operation)
        {
            var request = operation.CreateRequest(lockInfo);
            var opens = request.OpensLock();
            var stateBefore = State;
            logger?.Debug(TAG, $"Execute {operation.GetType().Name} ({request.LockOperation}) on lock {Id}");

            if (opens)
            {
                State = AppLockState.Opening;
            }

            LockOperationResult result = request is LockOpenRequest lockOpenRequest
                ? await lockManager.ExecuteLockOperationAsync(lockOpenRequest)
                : await lockManager.ExecuteLockOperationAsync(request);

            var lockOpenResult = result as LockOpenResult ?? (result as CustomOperationResult)?.LockOpenResult;
            if (opens && lockOpenResult?.OperationCompleted == true)
            {
                State = AppLockState.Open;
                Opened?.Invoke(this, new AppLockOpenedEventArgs(Id, lockOpenResult.TotalTime));
            }
            else if (opens)
            {
                State = stateBefore;
            }

            if (result == null)
            {
                throw new AppLockOperationFailedException($"No result from lock {Id} in time");
            }

            if (!result.OperationCompleted)
            {
                logger?.Warn(TAG, $"Operation on lock {Id} failed: {result.ErrorMessage}");
                throw new AppLockOperationFailedException(result.ErrorMessage ?? $"Operation on lock {Id} failed");
            }

            Success?.Invoke(this, new AppLockOperationSuccessEventArgs());
        }

        private void LockManager_OnLockClosed(object sender, LockClosedEventArgs e)
        {
            if (e.LockId != Id)
            {
                return;
            }

            State = AppLockState.Closed;
            Closed?.Invoke(this, new AppLockClosedEventArgs(e.LockId, e.Reason));
        }

        public override string ToString()
        {
            return $"{Id} ({Name}, {LockType} {FirmwareVersion}, {State})";
        }
    }
}
