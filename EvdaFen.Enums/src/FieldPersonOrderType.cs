/*
 * Kinds of field person order, numbered 1 to 11.
 */
namespace EvdaFen.Enums
{
    public enum FieldPersonOrderType
    {
        /// <summary>
        /// All is -1, outside the 1 to 11 range, so it never equals a real order type.
        /// </summary>
        All = -1,
        StandardEngineer = 1,
        FslSameDay = 2,
        FslEngineerCollect = 3,
        StandardNextDayToSite = 4,
        FslReplen = 5,
        ConsumerDelivery = 6,
        ForKitting = 7,
        Pre10 = 8,
        TrunkImmediate = 9,
        NextDayJobBased = 10,
        SameDayJobBased = 11,
    }
}
