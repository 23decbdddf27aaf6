namespace EvdaFen.SelfServe.App.Common.Enums
{
    /// <summary>
    /// The strategies differ only in cache order and fallback when an online fetch fails.
    /// </summary>
    public enum AccessStrategy
    {
        /// <summary>
        /// Will only attempt to read from the cache. Will fallback on cache if exists, but expired
        /// </summary>
        Cached,
        /// <summary>
        /// [DEFAULT] Gets it from cache, if exists and not expired		
        /// If none exists, attempts to get it from online resource
        /// If online fetch fails, then it tries to fallback on expired cache
        /// </summary>
        Standard,
        /// <summary>
        /// Regardless of cache state, always tries to Fetch online
        /// If online fetch fails, then it will only fallback  on cache if exists but expired
        /// </summary>
        Refresh,
        /// <summary>
        /// Regardless of cache state, always tries to Fetch online
        /// If online fetch fails, then it uses the original pattern from the application:
        /// 		AuthWorkflow.AccessToken = OAuth2.Core.OAuthManager.coreSecurityToken
        /// </summary>
        Online
    }
}
