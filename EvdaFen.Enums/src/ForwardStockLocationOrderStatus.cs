/*
 * Forward stock location order states with fixed values from Pending at 1 to Cancelled at 5.
 */
namespace EvdaFen.Enums
{
    public enum ForwardStockLocationOrderStatus
    {
        Pending = 1,
        Processed = 2,
        RequiresAuthorisation = 3,
        Suspended = 4,
        Cancelled = 5
    }
}
