/*
 * Contract for updating lock firmware, either one lock or a batch. Results come back through
 * tasks, and start, progress, completion and failure events are raised along the way; their
 * delegate types are declared on FirmwareUpdateManager.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvdaFen.Konnect.Core.Lock.Firmware
{
    public interface IFirmwareUpdateManager
    {
        event FirmwareUpdateManager.OnStartHandler OnStart;
        event FirmwareUpdateManager.OnCompletedHandler OnCompleted;
        event FirmwareUpdateManager.OnFailedHandler OnFailed;
        event FirmwareUpdateManager.OnProgressHandler OnProgress;

        Task<SingleFirmwareUpdateResult> UpdateLockAsync(LockToUpdate lockToUpdate);
        Task<FirmwareUpdateResult> UpdateLocksAsync(IEnumerable<LockToUpdate> locksToUpdate);
    }
}
