namespace EvdaFen.Enums
{
    /// <summary>
    /// Which date an item-tracking search filters on.
    /// </summary>
    public enum ItemTrackingDateSearchType
    {
        /// <summary>
        /// SearchByDateOfLatestEvent takes 2 from counting on, so order matters.
        /// </summary>
        SearchByItemCreationDate = 1,
        SearchByDateOfLatestEvent 
    }
}
