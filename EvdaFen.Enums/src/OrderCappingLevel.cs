namespace EvdaFen.Enums
{
    /// <summary>
    /// The level at which restrictions should be applied
    /// </summary>
    public enum OrderCappingLevel
    {
        /// <summary>
        /// The default value zero is Company, so an unset level applies at company level.
        /// </summary>
        Company = 0,
        Engineer = 1,
        Product = 2
    }
}
