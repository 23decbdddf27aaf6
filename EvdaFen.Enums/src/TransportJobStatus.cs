/*
 * Transport job states numbered 1 to 9, with Created last numerically; zero matches no member.
 */
namespace EvdaFen.Enums
{
    public enum TransportJobStatus
    {
        Quoted = 1,
        AwaitingPick = 2,
        AwaitingCollection = 3,
        Cancelled = 4,
        Collected = 5,
        Despatched = 6,
        Delivered = 7,
        Invoiced = 8,
        Created = 9
    }
}
