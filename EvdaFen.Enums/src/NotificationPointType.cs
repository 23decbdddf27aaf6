namespace EvdaFen.Enums
{
    /// <summary>
    /// Summary description for NotificationPointType.
    /// </summary>
    public enum NotificationPointType
    {
        /// <summary>
        /// This numbering differs from NotificationListItemTypeEnum; values must not be cast
        /// between the two enums.
        /// </summary>
        PlainTextEmail = 1,
        SMS = 2,
        HtmlEmail = 3
    }
}
