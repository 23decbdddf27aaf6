/*
 * Kinds of physical equipment tracked as warehouse assets, numbered from 1.
 */
namespace EvdaFen.Enums
{
    public enum WarehouseAssetType
    {
        Scanner = 1,
        Printer = 2,
        PC = 3
    }
}
