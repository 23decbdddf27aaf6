namespace EvdaFen.Enums
{
    /// <summary>
    /// Indicates the status of the FieldPersonOrderItem record.
    /// Records should be set to pending at the start of the process
    /// </summary>
    public enum FieldPersonOrderItemStatus
    {
        /// <summary>
        /// Members count up from 1, giving Complete 3 and PlaceholderForWorkshopOrder 6, so new
        /// members belong only at the end.
        /// </summary>
        Pending = 1,
        InPick,
        Complete,
        RequiresAuthorisation,
        Suspended,
        PlaceholderForWorkshopOrder
    }
}
