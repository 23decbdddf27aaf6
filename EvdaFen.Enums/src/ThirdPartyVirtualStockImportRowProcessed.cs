/*
 * Unprocessed is 0 and so the default; Archived is 255, the byte maximum.
 */
namespace EvdaFen.Enums
{
    public enum ThirdPartyVirtualStockImportRowProcessed
    {
        Unprocessed = 0,
        Processed = 1,
        OnHold = 10,
        Archived = 255
    }
}
