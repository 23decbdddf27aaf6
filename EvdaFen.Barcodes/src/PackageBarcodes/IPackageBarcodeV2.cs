namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// A package barcode that names the field person it is for.
    /// </summary>
    public interface IPackageBarcodeV2 : IPackageBarcode
    {
        int FieldPersonId { get; }

        string JobCode { get; }

        string CustomerReference { get; }
    }
}
