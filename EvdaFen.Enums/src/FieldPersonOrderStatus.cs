namespace EvdaFen.Enums
{    
    /// <summary>
    /// Indicates the status of the FieldPersonOrder record.
    /// 
    /// Records should be set to pending at the start of the process
    /// In the previous version records were set to pending after the transactions
    /// to prevent ShowOrders from picking them up
    /// </summary>
    public enum FieldPersonOrderStatus
    {
        /// <summary>
        /// Members count up from 1, giving Processed 2 and Suspended 5, so inserting a member
        /// shifts every later stored value, and new members belong only at the end.
        /// </summary>
        Pending = 1,
        Processed,
        Created,
        RequiresAuthorisation,
        Suspended
    }
}
