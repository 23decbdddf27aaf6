/*
 * Capability for locks whose custom data can be rewritten by a request.
 */
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Capabilities
{
    public interface IUpdateCustomDataCapability
    {
        void Execute(UpdateCustomDataRequest request);
    }
}
