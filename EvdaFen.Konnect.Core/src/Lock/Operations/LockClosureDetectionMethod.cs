/*
 * How a lock's closure is detected: Auto, polling, scanning or none, with Auto as 0.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations
{
    public enum LockClosureDetectionMethod {
        Auto = 0,
        Poll = 1,
        Scan = 2,
        None = 3
    }

}
