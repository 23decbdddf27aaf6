namespace EvdaFen.Enums
{
    /// <summary>
    /// Summary description for MessageType.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Values start at one, so zero matches no message type.
        /// </summary>
        SMTPPlainText = 1,
        SMTPHtml = 2,
        SMS = 3,
        Pager = 4
    } // MessageType
}
