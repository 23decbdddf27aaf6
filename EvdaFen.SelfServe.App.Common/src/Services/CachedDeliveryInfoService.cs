/*
 * Serves delivery lists and the delivery items still waiting for collection. It keeps one list of
 * deliveries in the cache helper under a single key, stored with a five-minute lifetime. Every
 * public read goes through GetLatestDeliveriesAsync, which calls the API only when a refresh is
 * asked for or the cached entry is missing or expired; otherwise it returns the cached list. When
 * fresh API data is saved, collection states already in the cache (other than NotAvailable) are
 * copied onto matching items by tracking number. That way states set through SetCollectionState
 * carry over into the new list.
 */
namespace EvdaFen.SelfServe.App.Common.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using MonkeyCache;

    using SelfServe.App.Common.Caching;
    using SelfServe.App.Common.Config;
    using SelfServe.App.Common.Logging;
    using SelfServe.App.Common.Models;
    using DeliveryItem = EvdaFen.SelfServe.Core.DeliveryItem;

    public class CachedDeliveryInfoService : IDeliveryInfoService
    {
        private readonly IClientWrapper _clientWrapper;
        private readonly IAppConfiguration _appConfiguration;
        private readonly ICacheHelper _cacheHelper;
        private readonly ILogger _logger;
        /// <summary>
        /// An instance field, but its value is the class's full name, so every instance uses the
        /// same key string.
        /// </summary>
        private readonly string CacheKey = typeof(CachedDeliveryInfoService).FullName;
        private static string ClassName => $"[{nameof(CachedDeliveryInfoService)}]";

        public CachedDeliveryInfoService(IClientWrapper wrapper, IAppConfiguration appConfiguration, ICacheHelper cacheHelper, ILogger logger)
        {
            _clientWrapper = wrapper;
            _appConfiguration = appConfiguration;
            _cacheHelper = cacheHelper;
            _logger = logger;
        }

        public async Task<Delivery> GetLatestDeliveryAsync()
        {
            var methodId = ClassName + ".[GetLatestDeliveryAsync]";

            _logger.LogDebug($"{methodId} - Getting Latest Delivery Info");

            // Passes false, so the latest delivery comes from the cache whenever a live entry
            // exists.
            var deliveries = await GetLatestDeliveriesAsync(false);

            // Picks the newest delivery by Date. The list is never null here, but an empty list
            // gives null, which the caller receives.
            var latestDelivery = deliveries.OrderByDescending(o => o.Date).FirstOrDefault();

            _logger.LogDebug($"{methodId} - Returning Latest Delivery Info - {latestDelivery?.ToString() ?? "null"}");

            return latestDelivery;
        }

        public async Task<IList<Delivery>> GetAllDeliveriesAsync(bool refresh = false)
        {
            var methodId = ClassName + ".[GetAllDeliveriesAsync]";

            _logger.LogDebug($"{methodId} - Getting All Delivery Info");

            var deliveries = await GetLatestDeliveriesAsync(refresh);

            _logger.LogDebug($"{methodId} - Returning All Delivery Info - {deliveries?.ToString() ?? "NULL"}");

            return deliveries;
        }

        public async Task<IList<DeliveryItem>> GetAllDeliveryItemsToCollectAsync(bool refresh = false)
        {
            var methodId = ClassName + ".[GetAllDeliveryItemsToCollectAsync]";

            _logger.LogDebug($"{methodId} - Getting All Delivery Items for Collection");

            //Get all deliveries
            var deliveries = await GetLatestDeliveriesAsync(refresh);


            //Select all the delivery items from all deliveries into a single list and filter to only return items
            //that have not been successfully opened or are not invalid
            var deliveryItems = deliveries
                .SelectMany(d => d.DeliveryItems)
                      .Where(di => IsValidDeliveryCollectionState(di.CollectionState));

            _logger.LogDebug($"{methodId} - Returning All Delivery Items for Collection - {deliveryItems?.ToString() ?? "NULL"}");

            // ToList runs the deferred filter. The list is new, but its items are the same objects
            // held in the deliveries list.
            return deliveryItems.ToList();
        }

        /// <summary>
        /// True for any state except Success, SignInFailed and InvalidDynamicState, so NotAvailable
        /// and every other state counts as still collectable.
        /// </summary>
        private static bool IsValidDeliveryCollectionState(DeliveryCollectionState collectionState)
        {
            return collectionState != DeliveryCollectionState.Success &&
                   collectionState != DeliveryCollectionState.SignInFailed &&
                   collectionState != DeliveryCollectionState.InvalidDynamicState;
        }

        public void Delete()
        {
            var methodId = ClassName + ".[Delete]";

            _logger.LogDebug($"{methodId} - Removing All Delivery Info");
            // Exists is checked afterwards only to log whether the removal took effect; no
            // exception is raised either way.
            _cacheHelper.Clear(CacheKey);

            if (!_cacheHelper.Exists(CacheKey))
            {
                _logger.LogDebug($"{methodId} - All Delivery Info Removed");
            }
            else
            {
                _logger.LogError($"{methodId} - Error - All Delivery Info *NOT* Removed");
            }
        }

        /// <summary>
        /// A refresh request, a missing key or an expired key each force an API call. Otherwise the
        /// cached list is returned unchanged.
        /// </summary>
        private async Task<IList<Delivery>> GetLatestDeliveriesAsync(bool refresh)
        {
            //check the cache
            if (refresh || !_cacheHelper.Exists(CacheKey) || _cacheHelper.IsExpired(CacheKey))
            {
                // We should only get v recent deliveries that arent complete from the API
                // Any delivery items without scanned items are regarded as not yet completed, so
                // we should only need to get latest one or two deliveries from the API each time refresh is called
                var apiData = await GetAllDeliveriesFromApiAsync();

                // A null API result falls through to the cached copy, even when it is expired or a
                // refresh was requested.
                if (apiData != null)
                {
                    //sort deliveries by date, oldest first
                    apiData = apiData.OrderBy(delivery => delivery.Date).ToList();

                    //save the delivery info
                    SaveAllDeliveries(apiData);
                    return apiData;
                }
            }

            //get from cache
            var storedDeliveryInformation =
                _cacheHelper.Get<IList<Delivery>>(CacheKey);

            // Never returns null: when the cache gives null, a new empty list is returned.
            return storedDeliveryInformation ?? new List<Delivery>();
        }
        
        /// <summary>
        /// Sets the state on every cached item at the given site and door, possibly across several
        /// deliveries. It then writes the whole list back with a new five-minute lifetime. Nothing
        /// happens if the cache holds no list.
        /// </summary>
        public void SetCollectionState(int siteId, byte doorNumber, DeliveryCollectionState state)
        {
            var allDeliveries =  _cacheHelper.Get<IList<Delivery>>(CacheKey) ;

            if (allDeliveries != null)
            {
                //Cannot use FirstOrDefault as we need to be able to set all delivery items below that match,
                //not just the first one possibly
                var itemsForUpdate = allDeliveries.SelectMany(o => o.DeliveryItems)
                                                  .Where(o => o.DoorNumber == doorNumber && o.SiteId == siteId);

                // The items are the objects inside allDeliveries, so storing allDeliveries below
                // saves the changed states.
                foreach (var deliveryItem in itemsForUpdate)
                {
                    deliveryItem.CollectionState = state;
                }

                _cacheHelper.Store(allDeliveries, CacheKey, TimeSpan.FromMinutes(5));
            }
        }

        /// <summary>
        /// Before the cache is replaced, each cached item's collection state is copied onto API
        /// items with the same tracking number, skipping cached items that are NotAvailable.
        /// Example: cached T1 marked Success and API item T1 arriving in another state is stored as
        /// Success; a cached T2 still NotAvailable leaves the API's T2 state as sent.
        /// </summary>
        private void SaveAllDeliveries(IList<Delivery> deliveries)
        {
            var methodId = $"{ClassName}.[SaveAllDeliveries]";

            _logger.LogDebug($"{methodId} - Saving deliveries in cache");
            var allDeliveriesInCache = _cacheHelper.Get<IList<Delivery>>(CacheKey);

            if (allDeliveriesInCache !=null)
            {
                var deliveryItemsInCache = allDeliveriesInCache.SelectMany(d => d.DeliveryItems).Where(o=> o.CollectionState != DeliveryCollectionState.NotAvailable);
                var newDeliveryItemsFromApi = deliveries.SelectMany(d => d.DeliveryItems);

                // Inner join on TrackingNumber. API items with no cached match keep their own
                // state. If two cached items share a tracking number, both pairings are applied in
                // order, so the later cached item's state is the one kept.
                var itemsDeliveryStateMatchInCache = deliveryItemsInCache.Join(
                        newDeliveryItemsFromApi,
                        cachedItem => cachedItem.TrackingNumber,
                        ndi => ndi.TrackingNumber,
                        (cachedItem, ndi) => new
                        {
                            CachedItem = cachedItem,
                            NewDeliveryItem = ndi
                        }).ToList();

                itemsDeliveryStateMatchInCache.ForEach(anon => anon.NewDeliveryItem.CollectionState = anon.CachedItem.CollectionState);
            }

            // Replaces the whole cached list, so any delivery the API no longer returns drops out
            // of the cache.
            _cacheHelper.Store(deliveries, CacheKey, TimeSpan.FromMinutes(5));
        }

        private async Task<IList<Delivery>> GetAllDeliveriesFromApiAsync()
        {
            var methodId = $"{ClassName}.[GetAllDeliveriesFromApiAsync]";

            _logger.LogDebug($"{methodId} - Calling API for All Deliveries Info");

            var url = _appConfiguration.AllDeliveriesUrl();

            // Whatever the client wrapper yields is returned as is; GetLatestDeliveriesAsync
            // treats null as "use the cache".
            var allDeliveries = await _clientWrapper.GetDataAsync<List<Delivery>>(url);
            return allDeliveries;
        }
    }
}
