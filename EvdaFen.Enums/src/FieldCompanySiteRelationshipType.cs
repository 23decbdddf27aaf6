namespace EvdaFen.Enums
{
    /// <summary>
    /// Identifies the relationship type between a site and a customer.
    /// </summary>
    public enum FieldCompanySiteRelationshipType
    {
        /// <summary>
        /// Only 3 and 4 are defined, so a default of 0 matches no member.
        /// </summary>
        AuthorisedToUseTheSite = 3,
        NotAuthorisedToUseTheSite = 4
    }
}
