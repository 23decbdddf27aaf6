/*
 * Plain data carrier pairing a lock id with a reason string.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations
{
    public class LockCloseResult
    {
        public long LockId { get; set; }
        public string Reason { get; set; }
    }
}
