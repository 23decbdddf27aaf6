namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// Parse and ParseV2 return the barcode; the Try forms report failure through their bool
    /// result.
    /// </summary>
    public interface IPackageBarcodeParser
    {
        IPackageBarcode Parse(string packageBarcodeString);

        bool TryParse(string packageBarcodeString, out IPackageBarcode result);

        IPackageBarcodeV2 ParseV2(string packageBarcodeV2String);

        bool TryParseV2(string packageBarcodeV2String, out IPackageBarcodeV2 result);
    }
}
