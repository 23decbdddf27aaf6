namespace EvdaFen.Enums
{
    /// <summary>
    /// This was implemented as part of requirement #1772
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
