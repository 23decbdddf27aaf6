namespace EvdaFen.Konnect.Core.Lock
{
    /// <summary>
    /// The values are explicit and out of source order, for example Elelock2 is 4 and Elelock1 is
    /// 3, so keep numbers and not positions.
    /// </summary>
    public enum LockType
    {
        Unknown = 0,
        Peacock = 1,
        Elelock = 2,
        Elelock2 = 4,
        Elelock1 = 3,
        Elelock3 = 5,
        Bruce = 6,
        Cam2AppLock = 7,
        Hulk = 8,
        MLockMode1 = 9,
        MLockMode2 = 10,
        MLockMode3 = 11,
        MLockMode4 = 12,
        MLockMode5 = 13,
        MLockMode6 = 14,
        /// <summary>
        /// A lock of the EleLock2 family whose custom data carries the dynamic locker state, so it
        /// also opens by PIN method and takes part in dynamic collection and return.
        /// </summary>
        Eleven = 15,
        /// <summary>
        /// Roles of the parts of an MLock installation; they set the MLock strategy timings.
        /// </summary>
        MLockController = 16,
        MLockExtender = 17,
        MLockExtenderDoor = 18,
        MLockDoor = 19,
        MLockPostDoor = 20,
        MLockServiceDoor = 21
    }
}
