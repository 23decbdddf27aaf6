/*
 * Numbers three destinations from 1 to 3; the zero default matches none.
 */
namespace EvdaFen.Enums
{
    public enum SupplierOrderDestinationType
    {
        Warehouse = 1,
        Address = 2,
        Exchange = 3
    }
}
