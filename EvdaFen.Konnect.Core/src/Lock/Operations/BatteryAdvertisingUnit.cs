/*
 * Unit a lock advertises its battery level in: Percentage (0) or Voltage (1).
 */
namespace EvdaFen.Konnect.Core.Lock.Operations
{
    public enum BatteryAdvertisingUnit
    {
        Percentage = 0,
        Voltage = 1,
    }
}
