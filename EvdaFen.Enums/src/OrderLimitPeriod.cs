namespace EvdaFen.Enums
{
    /// <summary>
    /// Determines the period between order evaluations
    /// </summary>
    public enum OrderLimitPeriod
    {
        /// <summary>
        /// Unknown is minus one, and zero matches no period.
        /// </summary>
        Unknown = -1,
        Monthly = 1
    }
}
