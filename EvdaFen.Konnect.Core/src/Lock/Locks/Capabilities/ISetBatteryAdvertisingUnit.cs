/*
 * Capability for locks that can change the unit their battery level is advertised in.
 */
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Locks.Capabilities
{
    public interface ISetBatteryAdvertisingUnit
    {
        void Execute(SetBatteryAdvertisingUnitRequest request);
    }
}
