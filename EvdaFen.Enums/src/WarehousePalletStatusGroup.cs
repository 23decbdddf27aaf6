/*
 * Categories for grouping pallets: in stock, returned or pre-advised.
 */
namespace EvdaFen.Enums
{
    public enum WarehousePalletStatusGroup
    {
        InStock = 1,
        Return = 2,
        PreAdvice = 3
    }
}
