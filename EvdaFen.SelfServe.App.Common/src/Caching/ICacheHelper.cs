/*
 * Stores typed values under string keys with an expiry span, and reads, clears, and tests them for
 * existence or expiry.
 */
using System;

namespace EvdaFen.SelfServe.App.Common.Caching
{
    public interface ICacheHelper
    {
        void Store<T>(T data, string cacheKey, TimeSpan expireIn);

        T Get<T>(string cacheKey);

        void Clear(string cacheKey);

        bool IsExpired(string cacheKey);

        bool Exists(string cacheKey);
    }
}
