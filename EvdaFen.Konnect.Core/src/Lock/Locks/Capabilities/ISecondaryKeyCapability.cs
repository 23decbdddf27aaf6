/*
 * Capability for locks that accept secondary keys, with one overload to add a key and one to
 * modify it.
 */
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Capabilities
{
    public interface ISecondaryKeyCapability
    {
        void Execute(AddSecondaryKeyRequest request);

        void Execute(ModifySecondaryKeyRequest request);
    }
}
