/*
 * Unknown is -1, so the default value zero means Legacy rather than Unknown.
 */
namespace EvdaFen.Enums
{
    public enum PackageBarcodeService
    {
        Unknown = -1,
        Legacy = 0,
        Standard = 1
    }
}
