namespace EvdaFen.Enums
{
    /// <summary>
    /// Summary description for NotificationListItemType.
    /// </summary>
    public enum NotificationListItemTypeEnum
    {
        /// <summary>
        /// Values start at one, so zero matches no item type.
        /// </summary>
        Email = 1,
        SMS = 2
    } // NotificationListItemType
}
