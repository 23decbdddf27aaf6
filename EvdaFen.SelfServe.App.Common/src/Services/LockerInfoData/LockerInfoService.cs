/*
 * Supplies locker records (site, door, lock and door-size details) by choosing between a remote
 * API and a local store according to an AccessStrategy. Public entry points take a site and/or
 * field user, or a list of lock IDs; they check their input and hand off to private workers that
 * pick the source. Site and field-user queries refresh through RefreshedSiteDoorLockInfosAsync,
 * and lock-ID queries through RefreshedSiteDoorLockInfosForLocks. Each refresh replaces or clears
 * the matching store entries, so later Standard and Cached reads see what the API last returned. A
 * hash of each site/field-user query is kept in the cache helper so that the first request for a
 * query goes to the API.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Caching;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Utils;

namespace EvdaFen.SelfServe.App.Common.Services.LockerInfoData
{
    public class LockerInfoService : ILockerInfoService
    {
        /// <summary>
        /// Every log line is prefixed with ClassName and the method name, so messages from
        /// overloads that share a name can still be told apart.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Local copy of locker records, keyed by site, field user and lock. Refresh methods write
        /// to it and the fallback paths read from it.
        /// </summary>
        private readonly ILockerInfoStore _lockerInfoStore;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IClientWrapper _clientWrapper;
        /// <summary>
        /// Holds only the query-hash markers written by StoreQueryHash. The locker records
        /// themselves live in _lockerInfoStore.
        /// </summary>
        private readonly ICacheHelper _cacheHelper;
        private readonly IHashStrings _hashStrings;
        private static string ClassName => "[LockerInfoService]";

        public LockerInfoService(
            ILogger logger,
            ILockerInfoStore lockerInfoStore,
            IAppConfiguration appConfiguration,
            IAnalyticsAdapter analyticsAdapter,
            IClientWrapper clientWrapper,
            ICacheHelper cacheHelper,
            IHashStrings hashStrings
            )
        {
            _logger = logger;
            _lockerInfoStore = lockerInfoStore;
            _appConfiguration = appConfiguration;
            _analyticsAdapter = analyticsAdapter;
            _clientWrapper = clientWrapper;
            _cacheHelper = cacheHelper;
            _hashStrings = hashStrings;
        }

        /// <summary>
        /// Returns every locker at each site that owns at least one of the given locks. The locks
        /// are read from the API first, then their distinct site IDs are queried, also online. For
        /// example, locks at sites 3, 3 and 7 lead to one site query for [3,7]. Null or empty
        /// input, or a null lock lookup, gives null.
        /// </summary>
        public async Task<IEnumerable<LockerInfo>> GetLockerInfosAtSitesAsync(IList<int> lockIds)
        {
            var methodId = ClassName + ".[GetLockerInfosAtSitesAsync]";

            if (lockIds == null)
            {
                _logger.LogWarning(methodId + " null lockIds parameter - returning null");

                return null;
            }

            if (lockIds.Count <= 0)
            {
                _logger.LogWarning(methodId + " 0 lockIds in list parameter - returning null");

                return null;
            }

            var lockerInfos = await GetLockerInfosForLockIdsAsync(lockIds, AccessStrategy.Online);

            if (lockerInfos == null) return null;

            // If the lock lookup returns an empty list, siteIds is empty too, and the site query
            // runs with no site or field-user parameters.
            var siteIds = lockerInfos.Select(s => s.SiteId).Distinct().ToList();

            return await GetLockerInfosAsync(siteIds, null, AccessStrategy.Online);
        }

        /// <summary>
        /// A site or field user only counts when it is greater than zero; a null compares as false.
        /// The call returns an empty list rather than null once it gets past this check.
        /// </summary>
        public async Task<IEnumerable<LockerInfo>> GetLockerInfosAsync(int? siteId, int? fieldUserId, AccessStrategy accessStrategy = AccessStrategy.Standard, string tokenName = "UserToken")
        {
            var methodId = ClassName + ".[GetLockerInfosAsync]";

            var hasSiteId = siteId > 0 && siteId != null;
            var hasFieldUserId = fieldUserId > 0 && fieldUserId != null;
            if (!hasSiteId && !hasFieldUserId)
            {
                _logger.LogWarning(
                    methodId + " Getting SiteDoorLockInfos - no site id or field user id specified - returning null");

                return null;
            }

            _logger.LogDebug(
                $"{methodId} Getting SiteDoorLockInfos for site id [{(siteId.HasValue ? siteId.ToString() : "null")}], fieldUserId [{(fieldUserId.HasValue ? fieldUserId.ToString() : "null")}], accessStrategy [{accessStrategy}]");

            // The list is built from HasValue, not from the > 0 test above. So siteId 0 with
            // fieldUserId 5 passes the check and sends the site list [0].
            var siteIds = siteId.HasValue ? new List<int> { siteId.Value } : new List<int>();

            var result = await GetLockerInfosAsync(siteIds, fieldUserId, accessStrategy, tokenName);

            if (result == null)
            {
                _logger.LogWarning(
                    methodId + " Getting SiteDoorLockInfos returned null - returning empty list");

                result = new List<LockerInfo>();
            }

            return result;
        }

        /// <summary>
        /// Worker for site and field-user queries. A query not yet recorded by its hash, or any
        /// Online request, goes to the API first. Online returns that result even when it is null.
        /// Other strategies fall back to the store when the API gives null, then apply the rules of
        /// their switch case.
        /// </summary>
        private async Task<IEnumerable<LockerInfo>> GetLockerInfosAsync(List<int> siteIds, int? fieldUserId, AccessStrategy accessStrategy, string tokenName = "UserToken")
        {
            var methodId = ClassName + ".[GetLockerInfosAsync]";

            // The hash is keyed on the ordered site list, so [3,7] and [7,3] count as separate
            // queries.
            var previouslyCalled = HasQueryHash(siteIds, fieldUserId);

            if (!previouslyCalled || accessStrategy == AccessStrategy.Online)
            {
                _logger.LogDebug($"{methodId} API result for fieldUserId [{fieldUserId}] & siteid [{String.Join(",", siteIds)}]");

                var apiResult = await RefreshedSiteDoorLockInfosAsync(siteIds, fieldUserId, tokenName);

                if (apiResult != null || accessStrategy == AccessStrategy.Online)
                    return apiResult;
            }

            if (fieldUserId != null)
                _lockerInfoStore.GetLockerInfosForFieldUser((int)fieldUserId);

            // The store result joins every record for each site with the field user's records.
            // Distinct then drops entries that LockerInfo equality counts as the same.
            var siteDoorLockInfosFromStoreAll = new List<LockerInfo>();
            var siteDoorLockInfosFromStoreForSite = new List<LockerInfo>();

            siteIds.ForEach(s => siteDoorLockInfosFromStoreForSite.AddRange(_lockerInfoStore.GetLockerInfosForSite(s)));

            siteDoorLockInfosFromStoreAll.AddRange(siteDoorLockInfosFromStoreForSite);

            if (fieldUserId != null)
            {
                var siteDoorLockInfosFromStoreForFieldUser = _lockerInfoStore.GetLockerInfosForFieldUser((int)fieldUserId).ToList();

                siteDoorLockInfosFromStoreAll.AddRange(siteDoorLockInfosFromStoreForFieldUser);
            }

            siteDoorLockInfosFromStoreAll = siteDoorLockInfosFromStoreAll.Distinct().ToList();

            // Online always returns before this point. The default case therefore throws for every
            // enum value that has no case here.
            switch (accessStrategy)
            {
                case AccessStrategy.Standard:

                    // Validity is checked on the lock IDs of the merged store records. When the
                    // store is valid, its data is returned without calling the API.
                    var notExpired = _lockerInfoStore.LockerInfosForLocksAreValid(siteDoorLockInfosFromStoreAll
                        .Select(x => x.LockId).ToArray());

                    if (notExpired)
                    {
                        _logger.LogDebug(methodId + " Type " + typeof(LockerInfo).Name +
                                         " from store is valid. Using that");

                        _analyticsAdapter.TrackDataFromCache(siteDoorLockInfosFromStoreAll);

                        return siteDoorLockInfosFromStoreAll;
                    }

                    // On a first-time query whose earlier API call returned null, this is a second
                    // API call in the same request.
                    var apiResult = await RefreshedSiteDoorLockInfosAsync(siteIds, fieldUserId, tokenName);

                    if (apiResult == null)
                    {
                        _analyticsAdapter.TrackDataFromCache(siteDoorLockInfosFromStoreAll);

                        return siteDoorLockInfosFromStoreAll;
                    }

                    return apiResult;

                case AccessStrategy.Refresh:

                    // Refresh always asks the API again, even if a call was already made above for
                    // a first-time query. It falls back to the store only when the API gives null.
                    var result = await RefreshedSiteDoorLockInfosAsync(siteIds, fieldUserId, tokenName);

                    if (result == null)
                    {
                        _analyticsAdapter.TrackDataFromCache(siteDoorLockInfosFromStoreAll);

                        return siteDoorLockInfosFromStoreAll;
                    }

                    return result;

                case AccessStrategy.Cached:

                    // Only the store is read, expired or not.
                    return siteDoorLockInfosFromStoreAll;

                default:

                    throw new Exception("Unsupported Refresh Strategy");
            }
        }

        /// <summary>
        /// Fetches records for the sites and field user from the API and rewrites the store to
        /// match. It returns null if the API gives null, an empty list if the API has none, and
        /// otherwise the mapped records.
        /// </summary>
        private async Task<IEnumerable<LockerInfo>> RefreshedSiteDoorLockInfosAsync(IList<int> siteIds, int? fieldUserId, string tokenName)
        {
            var siteIdsString = string.Join(",", siteIds);
            var siteIdsStringHasValue = !string.IsNullOrEmpty(siteIdsString);
            var methodId = ClassName + ".[RefreshedSiteDoorLockInfosAsync]";

            _logger.LogDebug($"{methodId} Refreshing [" + typeof(IEnumerable<SiteDoorLockInfo>).Name +
                             "] with site id [" + (siteIdsStringHasValue ? siteIdsString : "null") + "] and field user id [" +
                             (fieldUserId.HasValue ? fieldUserId.ToString() : "null") + "] from API");

            var result = new List<LockerInfo>();

            var apiResult = await GetSiteDoorLockInfosFromApiAsync(siteIds, fieldUserId, tokenName);

            // The query is marked as done before the result is checked, so a null API reply also
            // counts as done. Later Standard calls then skip the first API attempt for that query
            // until the 10-day entry expires.
            StoreQueryHash(siteIds, fieldUserId);

            if (apiResult == null)
            {
                _logger.LogWarning($"{methodId} difficulty reading door numbers from API, returning null");

                result = null;
            }
            else
            {
                if (apiResult.Count <= 0)
                {
                    _logger.LogDebug(methodId + " no doors for site id [" +
                                     (siteIdsStringHasValue ? siteIdsString : "null") + "] and field user id [" +
                                     (fieldUserId.HasValue ? fieldUserId.ToString() : "null") +
                                     "] returned from API, adding place holder to door store to prevent further API calls");

                    // For an empty API reply, the store entries for these sites and this field
                    // user are only removed. The returned list stays empty, not null.
                    siteIds.ToList().ForEach(s => _lockerInfoStore.RemoveLockerInfosForSite(s));

                    if (fieldUserId != null)
                        _lockerInfoStore.RemoveLockerInfosForFieldUser((int)fieldUserId);
                }
                else
                {
                    // Old entries are removed before the new ones are stored, so doors missing
                    // from the new reply do not linger for these sites or this field user.
                    siteIds.ToList().ForEach(s => _lockerInfoStore.RemoveLockerInfosForSite(s));

                    if (fieldUserId != null)
                        _lockerInfoStore.RemoveLockerInfosForFieldUser((int)fieldUserId);

                    // Unlike the lock-ID refresh, these records keep the requesting fieldUserId
                    // and the door-size category, which is null when DoorSize is null.
                    result = apiResult.Select(x => new LockerInfo(fieldUserId, x.SiteId, x.DoorConfigurationId, x.LockId, x.DoorNumber, x.SiteName, x.SiteExternalId, x.FieldSupportDoorConfiguration, x.AssignedFieldCompanyId, x.DoorSize?.Category)).ToList();

                    _lockerInfoStore.Store(result);
                }
            }

            return result;
        }

        /// <summary>
        /// Public lock-ID lookup. Null or empty input gives null, but once the input is accepted, a
        /// null result from the worker becomes an empty list.
        /// </summary>
        public async Task<IEnumerable<LockerInfo>> GetLockerInfosAsync(IList<int> lockIds, AccessStrategy accessStrategy)
        {
            var methodId = ClassName + ".[GetLockerInfosAsync]";

            if (lockIds == null)
            {
                _logger.LogWarning(methodId + " null lockIds parameter - returning null");

                return null;
            }

            if (lockIds.Count() <= 0)
            {
                _logger.LogWarning(methodId + " 0 lockIds in list parameter - returning null");

                return null;
            }

            var lockIdsStr = string.Join(",", lockIds);

            _logger.LogDebug($"{methodId} Getting LockInfo for lock ids [{lockIdsStr}], accessStrategy [{accessStrategy}]");

            var result = await GetLockerInfosForLockIdsAsync(lockIds, accessStrategy);

            if (result == null)
            {
                _logger.LogWarning(
                    methodId + " Getting SiteDoorLockInfos returned null - returning empty list");

                result = new List<LockerInfo>();
            }

            return result;
        }

        /// <summary>
        /// The store is read before the strategy is looked at, so the Standard and Refresh
        /// fallbacks can use it after the API call. Any strategy value without a case here returns
        /// null.
        /// </summary>
        private async Task<IEnumerable<LockerInfo>> GetLockerInfosForLockIdsAsync(IList<int> lockIds, AccessStrategy refreshStrategy)
        {
            var methodId = ClassName + ".[GetLockerInfosForLockIdsAsync]";

            var siteDoorLockInfosFromStore = _lockerInfoStore.GetLockerInfosForLocks(lockIds);

            IEnumerable<LockerInfo> apiResult = null;

            switch (refreshStrategy)
            {
                case AccessStrategy.Standard:

                    if (_lockerInfoStore.LockerInfosForLocksAreValid(lockIds))
                    {
                        _logger.LogDebug(methodId + " Not forcing refresh and type " + typeof(LockerInfo).Name +
                                         " from cache is valid. Using that");

                        _analyticsAdapter.TrackDataFromCache(siteDoorLockInfosFromStore);

                        // This uses a null-conditional read, unlike the fallback returns below,
                        // which read LockerInfosFromStore directly.
                        return siteDoorLockInfosFromStore?.LockerInfosFromStore;
                    }

                    apiResult = await RefreshedSiteDoorLockInfosForLocks(lockIds);

                    if (apiResult == null)
                    {
                        _logger.LogDebug($"{methodId} API result was null - returning data from store");

                        return siteDoorLockInfosFromStore.LockerInfosFromStore;
                    }

                    break;

                case AccessStrategy.Refresh:

                    apiResult = await RefreshedSiteDoorLockInfosForLocks(lockIds);

                    if (apiResult == null)
                    {
                        _logger.LogDebug($"{methodId} API result was null - returning data from store");

                        return siteDoorLockInfosFromStore.LockerInfosFromStore;
                    }

                    break;

                case AccessStrategy.Online:

                    _logger.LogDebug(
                        $"{methodId} API result for lockIds [{String.Join(",", lockIds)}]");

                    // Online returns whatever the API gives, null included, and does not fall back
                    // to the store.
                    apiResult = await RefreshedSiteDoorLockInfosForLocks(lockIds);

                    break;

                case AccessStrategy.Cached:

                    return siteDoorLockInfosFromStore?.LockerInfosFromStore;
            }

            return apiResult;
        }

        /// <summary>
        /// Refresh by lock ID. It writes no query hash and only adds or removes the given locks in
        /// the store; it does not clear whole sites.
        /// </summary>
        private async Task<IEnumerable<LockerInfo>> RefreshedSiteDoorLockInfosForLocks(IList<int> lockIds)
        {
            var methodId = ClassName + ".[RefreshedSiteDoorLockInfosForLocks]";

            var lockIdsStr = string.Join(",", lockIds);

            _logger.LogVerbose($"{methodId} Refreshing [" + typeof(IEnumerable<SiteDoorLockInfo>).Name +
                             "] with lockIds [" + lockIdsStr + "] from API");

            var result = new List<LockerInfo>();

            var apiResult = await GetSiteDoorLockInfosForLocksFromApiAsync(lockIds);

            if (apiResult == null)
            {
                _logger.LogWarning($"{methodId} difficulty reading door numbers from API, returning null");

                result = null;
            }
            else
            {
                if (apiResult.Count <= 0)
                {
                    _logger.LogVerbose(methodId + " no doors for lockIds [" + lockIdsStr + "] returned from API");

                    // An empty API reply removes these locks from the store, and the method
                    // returns the empty list it started with.
                    _lockerInfoStore.RemoveLockerInfosForLocks(lockIds);
                }
                else
                {

                    // Records built here have no field user and no door-size category, because
                    // both are passed as null.
                    result = apiResult.Select(x => new LockerInfo(null, x.SiteId, x.DoorConfigurationId, x.LockId, x.DoorNumber, x.SiteName, x.SiteExternalId, x.FieldSupportDoorConfiguration, x.AssignedFieldCompanyId, null)).ToList();

                    _lockerInfoStore.Store(result);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads only from the store and never calls the API. Null or empty input gives null; a
        /// null store result gives an empty list.
        /// </summary>
        public IEnumerable<LockerInfo> GetCachedLockers(List<int> lockIds)
        {
            var mIdentifier = ClassName + ".[GetCachedLockers]";

            if (lockIds == null)
            {
                _logger.LogWarning($"{mIdentifier} null lockIds parameter - returning null");

                return null;
            }

            if (lockIds.Count() <= 0)
            {
                _logger.LogWarning($"{mIdentifier} 0 lockIds in list parameter - returning null");

                return null;
            }

            var results = GetLockerInfosForLocksFromStore(lockIds);

            results ??= new List<LockerInfo>();

            return results;
        }

        /// <summary>
        /// Repeats the caller's null and empty checks, so it can also be called on its own.
        /// </summary>
        private IEnumerable<LockerInfo> GetLockerInfosForLocksFromStore(IList<int> lockIds)
        {
            var methodId = ClassName + ".[GetLockerInfosForLocksFromStore]";

            if (lockIds == null)
            {
                _logger.LogWarning(methodId + " null lockIds parameter - returning null");

                return null;
            }

            if (lockIds.Count() <= 0)
            {
                _logger.LogWarning(methodId + " 0 lockIds in list parameter - returning null");

                return null;
            }

            var lockerInfos = _lockerInfoStore.GetLockerInfosForLocks(lockIds);

            return lockerInfos?.LockerInfosFromStore;
        }

        /// <summary>
        /// Builds the site/field-user query on the configured base URL, which is the same one the
        /// lock-ID query uses. For example, siteIds [3,7] with fieldUserId 12 gives
        /// "?siteIds=3&amp;siteIds=7&amp;fieldUserId=12". Empty siteIds with a null user leave just
        /// a trailing "?".
        /// </summary>
        private async Task<IList<SiteDoorLockInfo>> GetSiteDoorLockInfosFromApiAsync(IList<int> siteIds, int? fieldUserId, string tokenName)
        {

            var urlBuilder = new StringBuilder();

            urlBuilder.Append(_appConfiguration.SiteDoorLockInfosForLocksUrl());

            urlBuilder.Append("?");

            var siteIdsString = string.Join("&siteIds=", siteIds);

            if (!String.IsNullOrEmpty(siteIdsString))
                urlBuilder.Append("siteIds=" + siteIdsString);

            // The separator is added only when both parts are present; either part alone needs no
            // "&".
            if (!String.IsNullOrEmpty(siteIdsString) && fieldUserId.HasValue)
                urlBuilder.Append("&");

            if (fieldUserId.HasValue)
                urlBuilder.Append($"fieldUserId={fieldUserId}");

            var url = urlBuilder.ToString();

            var siteDoorLockInfos = await _clientWrapper.GetDataAsync<IList<SiteDoorLockInfo>>(url, false, tokenName);

            return siteDoorLockInfos;
        }

        /// <summary>
        /// The request always uses the "UserToken" token name, while the site query lets the caller
        /// choose.
        /// </summary>
        private async Task<IList<SiteDoorLockInfo>> GetSiteDoorLockInfosForLocksFromApiAsync(IEnumerable<int> lockIds)
        {
            var url = _appConfiguration.SiteDoorLockInfosForLocksUrl();

            // Each ID adds "lockIds=N&". For example, [4,9] gives "?lockIds=4&lockIds=9&", keeping
            // the final "&".
            url = lockIds.Aggregate(url + "?", (current, next) => current + $"lockIds={next}&");

            // The "?" is only stripped when the list was empty and no parameters were added.
            if (url.EndsWith("?"))
                url = url.Remove(url.Length - 1, 1);

            var siteDoorLockInfos = await _clientWrapper.GetDataAsync<IList<SiteDoorLockInfo>>(url, false, "UserToken");

            return siteDoorLockInfos;
        }

        /// <summary>
        /// The key is "{fieldUserId}!{sites}" before hashing. For example, a null user with [3,7]
        /// gives "!3,7", and user 12 with no sites gives "12!", so the "!" keeps the two parts
        /// apart.
        /// </summary>
        private string GenerateQueryHash(IList<int> siteIds, int? fieldUserId)
        {
            var siteIdsString = string.Join(",", siteIds);
            return _hashStrings.Hash($"{fieldUserId}!{siteIdsString}");
        }

        private void StoreQueryHash(IList<int> siteIds, int? fieldUserId)
        {
            // Only the key's presence matters; HasQueryHash checks existence and never reads the
            // "true" value.
            _cacheHelper.Store("true", GenerateQueryHash(siteIds, fieldUserId), TimeSpan.FromDays(10));
        }

        /// <summary>
        /// Public so callers can tell whether a site/field-user query has already been sent to the
        /// API within the cache lifetime.
        /// </summary>
        public bool HasQueryHash(IList<int> siteIds, int? fieldUserId)
        {
            return _cacheHelper.Exists(GenerateQueryHash(siteIds, fieldUserId));
        }
    }
}
