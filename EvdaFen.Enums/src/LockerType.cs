/*
 * Kinds of locker or delivery destination, numbered 0 to 15 with no gaps.
 */
namespace EvdaFen.Enums
{
    /// <summary>
    /// Summary description for LockerType.
    /// </summary>
    public enum LockerType
    {
        /// <summary>
        /// Any and Unknown both equal 0, so a zero value compares equal to either name, and
        /// ToString may print either one.
        /// </summary>
        Any = 0,
        Unknown = 0,
        IBox = 1,
        LockBox = 2,
        VBox = 3,
        HomeDelivery = 4,
        CustomerCollection = 5,
        VboxDayDelivery = 6,
        PUDO = 7,
        RepairAgent = 8,
        SeldavanWarehouse = 9,
        TechnicalCourier = 10,
        ThirdPartyWarehouse = 11,
        NextDayToSite = 12,
        InBootInNight = 13,
        ElectronicLockbox = 14,
        StockonnectLocker = 15
    }
}
