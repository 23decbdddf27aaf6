namespace EvdaFen.Enums
{
    /// <summary>
    /// Summary description for MessageStatus.
    /// </summary>
    public enum MessageStatus
    {
        /// <summary>
        /// Values start at one, so a default zero matches no status.
        /// </summary>
        Unsent = 1,
        Queued = 2,
        Sent = 3,
        Error = 4,
        SuspendedByAdministrator = 5,
        SentToNotificationService = 6
    }
}
