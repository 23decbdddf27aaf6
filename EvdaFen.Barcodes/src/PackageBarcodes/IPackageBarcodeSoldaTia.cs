namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// A package barcode addressed to a box at a destination site.
    /// </summary>
    public interface IPackageBarcodeSoldaTia : IPackageBarcode
    {
        int DestinationSiteCode { get; }

        int DestinationBoxNumber { get; }
    }
}
