// Stand-in for MonkeyCache (not served): the key states that IBarrel.GetKeys filters on.
using System;

namespace MonkeyCache
{
    /// <summary>
    /// Which keys GetKeys returns: those not yet expired, those expired, or both.
    /// </summary>
    [Flags]
    public enum CacheState
    {
        Active = 1,
        Expired = 2
    }
}
