/*
 * Capability for locks that accept a request setting their default lock session timeout.
 */
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Capabilities
{
    public interface ISetLockSessionDefaultTimeout
    {
        void Execute(SetLockSessionDefaultTimeoutRequest request);
    }
}
