namespace EvdaFen.Enums
{
    /// <summary>
    /// Groupings of warehouse types by the operations they are allowed for.
    /// </summary>
    public enum WarehouseTypeGroup
    {
        AllowedForManualOrders = 1,
        AllowedAsTrunkImmediateIntermediateLocation = 2
    }
}
