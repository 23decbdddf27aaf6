using System.Collections.Generic;

namespace EvdaFen.SelfServe.Core.AppLocker
{
    /// <summary>
    /// Associates an AppLocker with the correct keys to obtain access
    /// </summary>
    public class AppLockerUserKeys
    {
        /// <summary>
        /// The Seldavan user id for the AppLocker
        /// </summary>
        public int AppLockerUserId { get; set; }
        /// <summary>
        /// The keys that belong to the AppLocker
        /// </summary>
        public List<AppLockerKey> AppLockerKeys { get; set; }
    }
}
