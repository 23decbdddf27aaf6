/*
 * Any reference to this enum is a compile error because its Obsolete attribute passes true;
 * Warehouse is 0 here but 1 in SupplierOrderDestinationType.
 */
namespace EvdaFen.Enums 
{
    [System.Obsolete("Use EvdaFen.Enums.SupplierOrderDestinationType instead.", true)]
    public enum PurchaseOrderDestinationType
    {
        Warehouse = 0,
        Address = 1,
        Engineer = 2,
        Job = 3
    }
}
