namespace EvdaFen.Enums
{
    /// <summary>
    /// FieldPersonOrderItemAuthStatus is used
    /// to store the details of the approval status of the item.
    /// </summary>
    public enum FieldPersonOrderItemAuthStatus
    {
        /// <summary>
        /// Members count up from 1, giving Authorised 2 and NotAuthorised 3, so inserting a member
        /// shifts stored values.
        /// </summary>
        Default = 1,
        Authorised,
        NotAuthorised
    }
}
