using EvdaFen.Enums;

namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// What every package barcode layout gives once parsed.
    /// </summary>
    public interface IPackageBarcode
    {
        IConsignmentCode ConsignmentCode { get; }

        /// <summary>
        /// The externalId of the site that the package should be delivered to, where the layout
        /// holds one.
        /// </summary>
        int? DeliverySiteId { get; }

        int? ReturnSiteId { get; }

        int? OriginatingSiteId { get; }

        DeliveryItemType DeliveryItemType { get; }

        PackageBarcodeVersion Version { get; }

        PackageBarcodeType PackageBarcodeType { get; }

        /// <summary>
        /// Returns true if the barcode has a valid checksum, or has no checksum.
        /// </summary>
        bool IsChecksumValid();

        /// <summary>
        /// Returns the barcode as it is shown on screen.
        /// </summary>
        string ToDisplayString();
    }
}
