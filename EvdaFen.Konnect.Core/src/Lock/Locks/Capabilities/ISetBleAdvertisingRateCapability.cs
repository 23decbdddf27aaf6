/*
 * Capability for locks whose BLE advertising rate can be changed by a request.
 */
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Capabilities
{
    public interface ISetBleAdvertisingRateCapability
    {
        void Execute(UpdateBleAdvertisingRateRequest request);
    }
}
