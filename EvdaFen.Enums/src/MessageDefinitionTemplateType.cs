namespace EvdaFen.Enums
{
    /// <summary>
    /// Templates can be one of these different types.
    /// </summary>
    public enum MessageDefinitionTemplateType
    {
        /// <summary>
        /// value = 1
        /// </summary>
        AngleBracketTag = 1,

        /// <summary>
        /// value = 2
        /// </summary>
        NVelocity = 2
    } // MessageDefinitionTemplateType

}
