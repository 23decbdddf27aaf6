namespace EvdaFen.Enums
{
    /// <summary>
    /// Summary description for MessageDefinitionLevel.
    /// </summary>
    public enum MessageDefinitionLevel
    {
        /// <summary>
        /// Values start at one, so zero matches no level.
        /// </summary>
        Top = 1,
        Host = 2,
        FieldCompany = 3
    }
}
