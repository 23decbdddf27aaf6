namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// The layout of a package barcode. For the 1D layouts the value is the barcode's leading
    /// digit.
    /// </summary>
    public enum PackageBarcodeVersion
    {
        V1 = 0,
        V2 = 1,
        SoldaTia = 2,
        /// <summary>
        /// 2D code holding "id=PKG" and key=value fields; it has no leading digit.
        /// </summary>
        TwoDimensionalV1 = 3
    }
}
