namespace EvdaFen.Enums
{
    /// <summary>
    /// Zebra is zero, so an unset printer type reads as Zebra.
    /// </summary>
    public enum WarehousePrinterType
    {
        /// <summary>
        /// Conventional
        /// </summary>
        Zebra = 0,

        /// <summary>
        /// Pallet Manifests
        /// </summary>
        Manifest = 1
    }
}
