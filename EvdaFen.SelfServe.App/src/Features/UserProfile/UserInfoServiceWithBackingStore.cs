/*
 * Serves user info from a local repository cache and falls back to a wrapped IUserInfoService.
 * GetUserInfo loads the cached, versioned and date-stamped copy. In offline mode it returns that
 * copy only if it validates under the unlimited-time strategy, and null otherwise. Online, it
 * returns the copy if it validates under the long-lived strategy, and otherwise fetches and saves
 * a new one. Refresh forces that fetch-and-save, and Delete removes the entry.
 */
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.OAuth2.Core;
using System;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Features.UserProfile;

namespace EvdaFen.SelfServe.App.Features.UserProfile
{
    public class UserInfoServiceWithBackingStore : IUserInfoService
    {
        private readonly IVersionAndDateStampValidator       _validator;
        private readonly IUserInfoService                    _userInfoService;
        private readonly IVersionCheckingStrategyProvider    _versionCheckingStrategyProvider;
        private readonly ILogger                             _logger;
        private readonly IObjectRepository<UserInfo>         _repository;
        private readonly string                              _key;

        public UserInfoServiceWithBackingStore
        (
            IObjectRepository<UserInfo> repository,
            IVersionAndDateStampValidator validator,
            IUserInfoService userInfoService,
            IFilePathGenerator  filePathGenerator,
            ILogger logger,
            IVersionCheckingStrategyProvider versionCheckingStrategyProvider
        )
        {
            _validator              = validator;
            _userInfoService        = userInfoService;
            _logger                 = logger;
            // Computed once here, so every Load, Save and Delete goes to this same key.
            _key                    = filePathGenerator.Generate("userInfo");
            _repository             = repository;
            _versionCheckingStrategyProvider = versionCheckingStrategyProvider;
        }

        public async Task<UserInfo> GetUserInfo(bool useOffLineDataOnly = false)
        {
            _logger.LogDebug(nameof(GetUserInfo));

            // Load runs before the mode check so both branches judge the same snapshot, which may
            // be null; both checks guard it with the null-conditional operator.
            var cachedUserInfo = _repository.Load(_key);
            if (useOffLineDataOnly)
            {
                return await OffLineVersionOnlyEvenThougItMightBeStale(cachedUserInfo);
            }

            if (IsValid(cachedUserInfo))
            {
                _logger.LogDebug("UserInfo from cache is valid. Using that");
                return await Task.FromResult(cachedUserInfo.UnderlyingObject);
            }
            _logger.LogDebug("UserInfo from cache is INVALID. Generating new version");
            // Reached when nothing is cached, the payload is missing, or the validator rejects the
            // entry under the long-lived strategy.
            return await VersionFromOnLineAfterCachingItFirst();
        }

        private bool IsValid(VersionedAndDateStampedObject<UserInfo> obj)
        {                 
            // The null check comes first, so the validator is only called on entries that carry a
            // payload.
            return obj?.UnderlyingObject != null && 
                _validator.Validate(obj, _versionCheckingStrategyProvider.LongLived()) == ObjectVersionStatus.Valid;
        }

        private async Task<UserInfo> VersionFromOnLineAfterCachingItFirst()
        {
           var newVersion = await _userInfoService.GetUserInfo();
           if (newVersion == null)
           {
               // A null fetch is not saved, so any older cached entry stays as it was.
               return await Task.FromResult<UserInfo>(null);
           }
           _logger.LogDebug("Caching new version of user info");
           // Saving before returning lets later calls use the cache while the entry passes the
           // long-lived check.
           _repository.Save(newVersion, _key);                    
           return await Task.FromResult(newVersion);
        }

        private async Task<UserInfo> OffLineVersionOnlyEvenThougItMightBeStale(VersionedAndDateStampedObject<UserInfo> obj)
        {
            // This differs from IsValid only in the strategy passed to the validator.
            if (obj?.UnderlyingObject != null && 
                _validator.Validate(obj, _versionCheckingStrategyProvider.UnlimitedTime()) == ObjectVersionStatus.Valid)
            {
                _logger.LogDebug("Using cached version of UserInfo");
                return await Task.FromResult(obj.UnderlyingObject);
            }
            // Offline mode never falls back to the wrapped service.
            return null;
        }     

        public void Delete()
        {
            _repository.Delete(_key);
        }

        public async Task Refresh()
        {
            // The fetched value is discarded; only the cache update matters here.
            await VersionFromOnLineAfterCachingItFirst();
        }
    }
}
