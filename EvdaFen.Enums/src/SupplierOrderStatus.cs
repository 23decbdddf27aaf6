/*
 * Numbers six order statuses; NotShipped is 0 and so the default.
 */
namespace EvdaFen.Enums
{
    public enum SupplierOrderStatus
    {
        NotShipped = 0,
        PartShipped = 1,
        Shipped = 2,
        Cancelled = 3,
        Quarantined = 4,
        ManuallyClosed = 5
    }
}
