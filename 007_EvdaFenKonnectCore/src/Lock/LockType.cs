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
        MLockMode6 = 14
    }
}
