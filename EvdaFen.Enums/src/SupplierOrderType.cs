/*
 * Numbers three order types; Standard is 0 and so the default.
 */
namespace EvdaFen.Enums
{

    public enum SupplierOrderType
    {
        Standard = 0,
        Goldfish = 1,
        Return = 2
    }
}
