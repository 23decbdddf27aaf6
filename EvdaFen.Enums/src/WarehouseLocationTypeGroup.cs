namespace EvdaFen.Enums
{
    /// <summary>
    /// Groups are numbered separately from WarehouseLocationType, so equal numbers mean different
    /// things.
    /// </summary>
    public enum WarehouseLocationTypeGroup
    {
        /// <summary>
        /// Serve as boundaries in a multi-step process
        /// </summary>
        StagingLocation = 1
    }
}
