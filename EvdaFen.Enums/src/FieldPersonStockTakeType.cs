/*
 * Stock take kinds for a field person; VanventoryStockTake, value 1, is the only one.
 */
namespace EvdaFen.Enums
{
    public enum FieldPersonStockTakeType
    {
        VanventoryStockTake = 1
    }
}
