/*
 * Caches per-id entities of type T in a repository and refreshes them from a remote API. Each
 * entry is stored under a key built from the concrete subclass name and the id, wrapped in a
 * versioned, date-stamped RetrievalResult<T>. Normal reads return the cached data while the
 * validator accepts it under VersionCheckingStrategy. Otherwise they ask the API, passing the
 * cached ETag, and the outcome decides whether new data, the old entry or nothing is saved and
 * returned. Offline and cache-only reads skip the API and accept entries regardless of age, while
 * the Refresh methods bypass the validity check and always call the API.
 */
using System;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;

namespace EvdaFen.SelfServe.App.Services
{
    public abstract class AbstractPersistentEntityService<T> : IEntityService<T>
        where T : class
    {
        private readonly IVersionAndDateStampValidator _validator;
        private readonly IRetrieveData<T> _apiService;
        private readonly ILogger _logger;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IVersionCheckingStrategyProvider _versionCheckingStrategyProvider;
        private readonly IObjectRepository<RetrievalResult<T>> _repository;
        /// <summary>
        /// Maps an id to the repository key; every load, save and delete goes through it, so they
        /// all agree on which entry belongs to an id.
        /// </summary>
        private readonly Func<Int32, String> _key;
        private readonly IApplicationController _applicationController;

        protected AbstractPersistentEntityService(
            IObjectRepository<RetrievalResult<T>> objectRepository,
            IVersionAndDateStampValidator validator,
            IRetrieveData<T> apiService,
            IFilePathGenerator filePathGenerator,
            ILogger logger,
            IAnalyticsAdapter analyticsAdapter,
            IVersionCheckingStrategyProvider versionCheckingStrategyProvider,
            IApplicationController applicationController
        )
        {
            _repository = objectRepository;
            _validator = validator;
            _apiService = apiService;
            _logger = logger;
            _analyticsAdapter = analyticsAdapter;
            _versionCheckingStrategyProvider = versionCheckingStrategyProvider;
            // GetType() is the runtime subclass, so two subclasses with the same T and id still
            // get separate keys; e.g. a subclass Foo with id 42 asks the generator for "Foo_42".
            _key = i => filePathGenerator.Generate($"{GetType().Name}_{i}");
            _applicationController = applicationController;
        }

        // The version checking strategy that will be used with this particular service
        public VersionCheckingStrategy VersionCheckingStrategy { get; set; }

        public T GetEntityFromCache()
        {
            // Cache-only read for the current user: the id is the user's FieldPersonId converted
            // with AsInt(0), and the API is never called.
            return ReadEntityFromCache(_applicationController.UserInfo.FieldPersonId.AsInt(0));
        }

        public T GetEntityFromCache(Int32 id)
        {
            return ReadEntityFromCache(id);
        }

        private T ReadEntityFromCache(Int32 id)
        {
            _logger.LogDebug(
                $"Using instance of {GetType().Name} to get items of type {typeof(T).Name} from backing store for id {id}");
            var key = _key(id);
            var obj = _repository.Load(key);
            // Checks the entry with the unlimited-time strategy, so staleness alone doesn't drop
            // it; a missing or rejected entry gives null.
            var objToReturn = OffLineVersionOnlyEvenThoughItMightBeStale(obj);
            return objToReturn;
        }

        public async Task<T> GetEntity(
            bool useOffLineDataOnly = false)
        {
            // Uses the default "UserToken" token name, since this overload offers no way to choose
            // one.
            return await GetEntityInternalAsync(
                _applicationController.UserInfo.FieldPersonId.AsInt(0),
                useOffLineDataOnly);
        }
        
        public async Task<T> GetEntity(
            Int32 id,
            bool useOffLineDataOnly = false,
            string tokenName = "UserToken")
        {
            // forceRefresh is false here, so a valid cached entry is returned without contacting
            // the API.
            return await GetEntityInternalAsync(id, useOffLineDataOnly, false, tokenName);
        }

        private async Task<T> GetEntityInternalAsync(
            Int32 id,
            bool useOffLineDataOnly = false,
            Boolean forceRefresh = false,
            string tokenName = "UserToken")
        {
            _logger.LogDebug(
                $"Using instance of {GetType().Name} to get items of type {typeof(T).Name} from backing store for id {id}");
            var key = _key(id);
            var obj = _repository.Load(key);

            // The ETag is read before any branching so a refresh can tell the API which version is
            // already held; it is null when nothing is cached.
            var eTag = obj?.UnderlyingObject?.ETag;

            if (useOffLineDataOnly)
            {
                // Offline mode returns here, so no API call or save happens and an old entry is
                // served instead.
                return await OffLineVersionOnlyEvenThoughItMightBeStaleAsync(obj);
            }

            
            // A forced refresh skips this check and always reaches the API, even when the cached
            // entry would have been accepted.
            if (!forceRefresh && IsValid(obj))
            {
                _logger.LogDebug($"Type {typeof(T).Name} from cache is valid. Using that");
                var data = await Task.FromResult(obj.UnderlyingObject.Data);
                _analyticsAdapter.TrackDataFromCache(data);
                return data;
            }

            // Reached when forced, or when the entry is missing, empty or rejected by the
            // validator; obj may be null here.
            return await RefreshedDataFromApi(id, eTag, key, obj, tokenName);
        }

        private async Task<T> RefreshedDataFromApi(
            Int32 id,
            String lastEtag,
            String key,
            VersionedAndDateStampedObject<RetrievalResult<T>> originalData, string tokenName = "UserToken")
        {
            _logger.LogDebug($"Refreshing [{typeof(T).Name}] with id [{id}] and eTag [{lastEtag ?? "NULL"}] from api");
            var result = await _apiService.Retrieve(id, lastEtag, tokenName);
            RetrievalResult<T> toBeSaved;

            // Only NewData, UnChanged and the three failure types that find a cached entry fall
            // through to the save below. Every other path returns null without touching the
            // repository, so a failed refresh never erases an existing entry.
            switch (result.RetrievalResultType)
            {
                case RetrievalResultType.NewData:
                    _logger.LogDebug("Got new data from the api");
                    toBeSaved = result;
                    // A NewData result with null Data is still saved and returned as null;
                    // analytics records it as "NULL".
                    if (toBeSaved.Data == null)
                    {
                        _analyticsAdapter.TrackDataFromApi("NULL");
                    }
                    else
                    {
                        _analyticsAdapter.TrackDataFromApi(toBeSaved.Data);
                    }
                    break;
                case RetrievalResultType.UnChanged:
                    _logger.LogDebug("Data unchanged. returning original object");
                    // Reuses the cached RetrievalResult, which is then saved again under the same
                    // key.
                    toBeSaved = originalData.UnderlyingObject;
                    break;
                case RetrievalResultType.Disconnected:
                    _logger.LogDebug("Error encountered returning data from api - device is disconnected");
                    // Disconnected, NotSuccessStatusCode and Error share this pattern: serve the
                    // cached entry if one exists and record a stale-data event, otherwise record a
                    // no-data event and return null.
                    if (originalData != null && originalData.UnderlyingObject != null)
                    {
                        _logger.LogDebug("Return original object for now...");
                        _analyticsAdapter.TrackStaleDataUsedDueToDisconnected(typeof(T).Name);
                        toBeSaved = originalData.UnderlyingObject;
                    }
                    else
                    {
                        _logger.LogDebug("No data available to use...");
                        _analyticsAdapter.TrackNoDataAvailableDueToDisconnected(typeof(T).Name);
                        return null;
                    }

                    break;
                case RetrievalResultType.NotSuccessStatusCode:
                    _logger.LogDebug("Non Success Status Code (200-299) encountered returning data from api.");
                    if (originalData != null && originalData.UnderlyingObject != null)
                    {
                        _logger.LogDebug("Return original object for now...");
                        _analyticsAdapter.TrackStaleDataUsedDueToNotSuccessStatusCode(typeof(T).Name);
                        toBeSaved = originalData.UnderlyingObject;
                    }
                    else
                    {
                        _logger.LogDebug("No data available to use...");
                        _analyticsAdapter.TrackNoDataAvailableDueToNotSuccessStatusCode(typeof(T).Name);
                        return null;
                    }

                    break;
                case RetrievalResultType.Error:
                    _logger.LogDebug("Error encountered returning data from api.");
                    if (originalData != null && originalData.UnderlyingObject != null)
                    {
                        _logger.LogDebug("Return original object for now...");
                        _analyticsAdapter.TrackStaleDataUsedDueToRetrievalIssues(typeof(T).Name);
                        toBeSaved = originalData.UnderlyingObject;
                    }
                    else
                    {
                        _logger.LogDebug("No data available to use...");
                        _analyticsAdapter.TrackApiRetrievalError(typeof(T));
                        return null;
                    }

                    break;
                // Any other result type returns null without saving or tracking anything.
                default:
                    return null;
            }

            // Every path that reaches here saves, including the fallbacks that store the old entry
            // back.
            _repository.Save(toBeSaved, key);

            // Equivalent to returning toBeSaved.Data; the wrapping task is already complete.
            return Task.FromResult(toBeSaved.Data).Result;
        }

        public void DeleteEntity(Int32 id)
        {
            // Uses the same key function as the readers, so later cache reads for this id find
            // nothing until the next API fetch saves again.
            _repository.Delete(_key(id));
        }

        public async Task<T> RefreshAsync()
        {
            // Takes the user id from the static App.Controller rather than the injected
            // controller; forceRefresh is true.
            return await GetEntityInternalAsync(App.Controller.UserInfo.FieldPersonId.AsInt(0), false, true);
        }
        
        public async Task<T> RefreshAsync(Int32 id)
        {
            return await GetEntityInternalAsync(id, false, true);
        }

        private Boolean IsValid(VersionedAndDateStampedObject<RetrievalResult<T>> obj)
        {
            // The null checks short-circuit, so the validator only ever sees an entry that has a
            // payload.
            return obj != null && obj.UnderlyingObject != null &&
                    _validator.Validate(obj, VersionCheckingStrategy) == ObjectVersionStatus.Valid;
        }

        private async Task<T> OffLineVersionOnlyEvenThoughItMightBeStaleAsync(
            VersionedAndDateStampedObject<RetrievalResult<T>> obj)
        {
            // Passes the strategy from UnlimitedTime() instead of VersionCheckingStrategy;
            // anything the validator doesn't report as Valid yields default(T), which is null
            // because T is a class.
            if (obj != null && obj.UnderlyingObject != null &&
                _validator.Validate(obj, _versionCheckingStrategyProvider.UnlimitedTime()) ==
                ObjectVersionStatus.Valid)
            {
                _logger.LogDebug($"Type {typeof(T).Name} from cache is being used, regardless of its age as we're currently offline");
                return await Task.FromResult(obj.UnderlyingObject.Data);
            }
            return await Task.FromResult(default(T));
        }

        private T OffLineVersionOnlyEvenThoughItMightBeStale(VersionedAndDateStampedObject<RetrievalResult<T>> obj)
        {
            // Same acceptance rule as the async variant above, used by the synchronous cache-only
            // reads.
            if (obj != null && obj.UnderlyingObject != null &&
                _validator.Validate(obj, _versionCheckingStrategyProvider.UnlimitedTime()) ==
                ObjectVersionStatus.Valid)
            {
                _logger.LogDebug($"Type {typeof(T).Name} from cache is being used, regardless of its age as we're currently offline or only reading from cache");
                return obj.UnderlyingObject.Data;
            }

            return default(T);
        }
    }
}
