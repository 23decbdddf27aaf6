/*
 * Numbers two stock check types, 1 and 2; the zero default matches neither.
 */
namespace EvdaFen.Enums
{
    public enum StockCheckType
    {
        ScanSingleLocation = 1,
        ScanSeldavanReferences = 2
    }
}
