namespace EvdaFen.Enums
{
    /// <summary>
    /// Stored numbers identify warehouse kinds; 6 and 7 are skipped, so VanventoryFSL is 8. Reusing
    /// 6 or 7 would clash with any older data holding them.
    /// </summary>
    public enum WarehouseType
    {
        /// <summary>
        /// Distribution center
        /// </summary>
        DC = 1,

        /// <summary>
        /// Field Service Location
        /// </summary>
        FSL = 2,

        /// <summary>
        /// Marketplace Supplier
        /// </summary>
        MarketplaceSupplier = 3,

        /// <summary>
        /// Kitting Workshop
        /// </summary>
        KittingWorkshop = 4,

        /// <summary>
        /// Vanventory Campus or Van
        /// </summary>
        VanventoryCampusOrVan = 5,

        /// <summary>
        /// Vanventory FSL
        /// </summary>
        VanventoryFSL = 8 //--6,7 not used
    }
}
