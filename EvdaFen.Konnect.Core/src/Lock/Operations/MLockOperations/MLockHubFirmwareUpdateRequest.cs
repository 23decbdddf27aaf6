/*
 * Sends a firmware image to the hub controller resolved from the target lock.
 */
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockHubFirmwareUpdateRequest : MLockControllerRequest
    {
        /// <summary>
        /// Holds the caller's array reference, so later changes to that array show through this
        /// property.
        /// </summary>
        public byte[] Firmware { get; }

        public MLockHubFirmwareUpdateRequest(int? lockId, int userId, string key, byte[] firmware) : base(LockOperation.MLockHubFirmwareUpdate, lockId, userId, key)
        {
            Firmware = firmware;
        }

        /// <summary>
        /// Unlike the extender request, the response is created only here and not in the
        /// constructor; true is returned even when no controller is found.
        /// </summary>
        public override bool Execute(Lock.Locks.Lock @lock)
        {
            Result = new MLockHubFirmwareUpdateResponse(this);
            GetController(@lock)?.Execute(this);
            return true;
        }
    }
}
