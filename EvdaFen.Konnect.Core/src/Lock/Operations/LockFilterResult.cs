/*
 * Result of filtering a lock. NotValid is first, so the default value is NotValid, not Unknown.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations
{
    public enum LockFilterResult
    {
        NotValid,
        Valid,
        Unknown
    }
}
