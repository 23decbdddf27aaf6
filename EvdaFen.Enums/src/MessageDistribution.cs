namespace EvdaFen.Enums
{
    /// <summary>
    /// Summary description for MessageDistribution.
    /// </summary>
    public enum MessageDistribution
    {
        /// <summary>
        /// Values start at one, so zero matches no distribution.
        /// </summary>
        Individual = 1,
        Team = 2,
    }
}
