// Stand-in for MonkeyCache (not served): the barrel interface with the members the app calls.
using System;
using System.Collections.Generic;

namespace MonkeyCache
{
    /// <summary>
    /// A key/value cache whose entries carry an expiry time. Expired entries stay readable until
    /// they are emptied.
    /// </summary>
    public interface IBarrel
    {
        /// <summary>
        /// Stores data under key, replacing what was there, to expire after expireIn.
        /// </summary>
        void Add<T>(string key, T data, TimeSpan expireIn);

        /// <summary>
        /// The data stored under key, expired or not, or default(T) when there is none.
        /// </summary>
        T Get<T>(string key);

        bool Exists(string key);

        /// <summary>
        /// True when the key is missing or its expiry time has passed.
        /// </summary>
        bool IsExpired(string key);

        void Empty(params string[] key);

        void EmptyAll();

        IEnumerable<string> GetKeys(CacheState state = CacheState.Active);
    }
}
