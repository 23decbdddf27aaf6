/*
 * Outcome of a lock key change. None is first, so it is the default value before any outcome is
 * set.
 */
namespace EvdaFen.Konnect.Core.Lock
{

    public enum LockKeyChangeResult 
    {
        None,
        Ok,
        AlreadyChanged,
        Failed
    }
}
