namespace EvdaFen.Enums
{
    /// <summary>
    /// MasterKey is 0, so an unset key type reads as MasterKey, not as an empty value.
    /// </summary>
    public enum AppLockerKeyTypes
    {
        MasterKey = 0,
        EngineerKey = 1,
        CarrierFreeDoorKey = 2,
        FieldCompanyFreeDoorKey = 3,
        EngineerTemporaryAccessKey = 4,
        /// <summary>
        /// No key type given; MasterKey holds 0, so this takes the next free value.
        /// </summary>
        None = 5,
        /// <summary>
        /// A key to one door of a site (a rented locker).
        /// </summary>
        Access = 6,
        FieldManager = 7,
        Service = 8,
        CrewAccess = 9,
        /// <summary>
        /// The one-time key made from a company code and a collection code.
        /// </summary>
        CollectionCodeKey = 10
    }
}
