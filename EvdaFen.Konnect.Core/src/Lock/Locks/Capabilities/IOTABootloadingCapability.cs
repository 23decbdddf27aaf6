/*
 * Capability a lock implements to carry out an over-the-air firmware update request.
 */
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Capabilities
{
    public interface IOTABootloadingCapability
    {
        void Execute(UpdateFirmwareRequest request);
    }
}
