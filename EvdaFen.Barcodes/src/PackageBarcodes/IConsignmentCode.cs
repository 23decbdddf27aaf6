/*
 * Exposes a consignment code's numeric prefix and sequence number as read-only values.
 */
namespace EvdaFen.Barcodes.PackageBarcodes
{
    public interface IConsignmentCode
    {
        int Prefix { get; }
        long SequenceNumber { get; }
    }
}
