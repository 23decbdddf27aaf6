/*
 * Works out which scanned lockers the current user may open, based on locker info for the sites of
 * the scanned locks. CheckSiteData fetches that info and stores it in the application fast cache,
 * or clears the cache when nothing comes back. GetPotentialLockers and GetValidDoors then filter
 * against the cached copy, so the result depends on CheckSiteData having run first. If no data is
 * cached, every lock passes the filter. A field company free door key allows ring-fenced doors
 * assigned to the user's company, and a carrier free door key allows public dynamic doors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using EvdaFen.SelfServe.Core.AppLocker;

namespace EvdaFen.SelfServe.App.Services
{
    public class LockerSearchService : ILockerSearchService
    {
        private readonly ILogger _logger;
        private readonly ILockerInfoService _lockerInfoService;
        private readonly IApplicationController _controller;
        private readonly IApplicationFastCache _applicationFastCache;
        private readonly IOtherLockerBanksService _otherLockerBanksService;
        private readonly IAppLockerKeyService _appLockerKeyService;

        private static string ClassName => $"[LockerSearchService]";

        public LockerSearchService(
            ILogger logger,
            ILockerInfoService lockerInfoService,
            IApplicationController controller,
            IApplicationFastCache applicationFastCache,
            IOtherLockerBanksService otherLockerBanksService,
            IAppLockerKeyService appLockerKeyService)
        {
            _logger = logger;
            _lockerInfoService = lockerInfoService;
            _controller = controller;
            _applicationFastCache = applicationFastCache;
            _otherLockerBanksService = otherLockerBanksService;
            _appLockerKeyService = appLockerKeyService;
        }

        /// <summary>
        /// Returns true only when the service returns at least one locker. A null locks argument,
        /// or null All, passes a null id list to the service.
        /// </summary>
        public async Task<bool> CheckSiteData(AppLocks locks)
        {
            var logMethodTag = $"{ClassName}.[{nameof(CheckSiteData)}]";
            _logger.LogDebug($"{logMethodTag} Connected - trying to obtain site data from API");
            var lockers = await _lockerInfoService.GetLockerInfosAtSitesAsync(locks?.All?.Select(l => l.Id).ToList());

            // The cache is replaced on every call, so data from an earlier site does not linger
            // when the new lookup is empty.
            UpdateFastCacheLockerInfoAtCurrentSites(lockers?.ToList());

            var connectedAndHaveLockInfo = lockers != null && lockers.Any();
            _logger.LogDebug($"{logMethodTag} Connected - site data retrieved from API [{connectedAndHaveLockInfo}]");

            return connectedAndHaveLockInfo;
        }


        /// <summary>
        /// A null locks argument returns an empty list without any key lookups. Each key kind is
        /// checked only when the key service returns at least one key of that kind.
        /// </summary>
        public async Task<IList<IAppLockModel>> GetPotentialLockers(IList<IAppLockModel> locks)
        {
            var logMethodTag = $"{ClassName}.[GetPotentialLockers]";

            var validDoorsForFreeDoorKey = new List<IAppLockModel>();
            var validDoorsForCarrierKey = new List<IAppLockModel>();
            if (locks == null)
            {
                return new List<IAppLockModel>();
            }

            var freeDoorKeys = await _appLockerKeyService.GetFieldCompanyFreeDoorKey();
            if (freeDoorKeys != null && freeDoorKeys.Any())
            {
                // The user's person and company ids are stored as strings and parsed to ints here.
                var validLockIds = GetValidDoors(locks.Select(x => x.Id).ToList(), AppLockerKeyTypes.FieldCompanyFreeDoorKey ,int.Parse(_controller.UserInfo.FieldPersonId), int.Parse(_controller.UserInfo.FieldCompanyId));
                validDoorsForFreeDoorKey = locks.Where(x => validLockIds.Contains(x.Id)).ToList();
            }

            var freeCarrierDoorKeys = await _appLockerKeyService.GetCarrierFreeDoorKeys();
            if (freeCarrierDoorKeys != null && freeCarrierDoorKeys.Any())
            {
                var validLockIds = GetValidDoors(locks.Select(x => x.Id).ToList(), AppLockerKeyTypes.CarrierFreeDoorKey, int.Parse(_controller.UserInfo.FieldPersonId), int.Parse(_controller.UserInfo.FieldCompanyId));
                validDoorsForCarrierKey = locks.Where(x => validLockIds.Contains(x.Id)).ToList();
            }
             

            // Both lists hold objects taken from locks, so Union returns a lock once even when
            // both key kinds accept it. This happens when nothing is cached, because every lock
            // then passes for both key kinds.
            return validDoorsForFreeDoorKey.Union(validDoorsForCarrierKey).ToList();

        }

        /// <summary>
        /// The flow id and the current user's company id are passed to the other locker banks
        /// service.
        /// </summary>
        public IList<LockerBank> CheckAvailableDoorsAtSiteNotFoundInScan(AppLocks locks, Guid flowId)
        {
            var availableLockerBanks = _otherLockerBanksService.ReturnOtherLockerBanksWithoutLockerActivity(locks, flowId, UserInfoExtensions.FieldCompanyId(_controller.UserInfo));
            return availableLockerBanks;
        }

        /// <summary>
        /// An empty list is stored as null, so GetValidDoors treats it the same as having no site
        /// data.
        /// </summary>
        private void UpdateFastCacheLockerInfoAtCurrentSites(List<LockerInfo> lockerInfos)
        {
            if (lockerInfos == null || !lockerInfos.Any())
            {
                _applicationFastCache.LockerInfoAtCurrentSites = null;
                return;
            }

            _applicationFastCache.LockerInfoAtCurrentSites = lockerInfos;
        }

        /// <summary>
        /// fieldPersonId only appears in log lines and does not affect the result. Example: lock 3
        /// assigned to company 9 and marked RingFencedDynamic is valid for company 9 with the field
        /// company key, but not with the carrier key.
        /// </summary>
        private IList<int> GetValidDoors(IList<int> lockIds, AppLockerKeyTypes keyType, int? fieldPersonId, int? fieldCompanyId)
        {
            var logMethodTag = $"{ClassName}.[GetPotentialLockers]";
            var validLockIds = new List<int>();

            if (lockIds == null)
            {
                return validLockIds;
            }

            // If a cache exists but holds none of the requested ids, the list is empty rather than
            // null. Each id is then skipped below, and no door is returned.
            var lockerInfoAtCurrentSites = _applicationFastCache.LockerInfoAtCurrentSites?.Where(r => lockIds.Contains(r.LockId)).ToList();

            foreach (var availableForDynamicLockId in lockIds)
            {
                // With no site data cached, every requested lock is returned unfiltered. So it is
                // when every requested lock is cached and each entry is this lock marked Unknown. A
                // requested lock with no cached info keeps the filter on: ids [5, 7] with only lock
                // 5 cached as Unknown give back no door.
                if (lockerInfoAtCurrentSites == null || (lockIds.All(id => lockerInfoAtCurrentSites.Any(r => r.LockId == id)) && lockerInfoAtCurrentSites.All(r => r.LockId == availableForDynamicLockId && r.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.Unknown)))
                {
                    return lockIds;
                }

                var item = lockerInfoAtCurrentSites.FirstOrDefault(r => r.LockId == availableForDynamicLockId);

                // A lock with no cached info is left out, and the remaining ids are still checked.
                if (item == null)
                {
                    _logger.LogDebug($"{logMethodTag} - No Lock Info found for Lock {availableForDynamicLockId}");
                    continue;
                }

                // Company permission needs an exact match between the assigned company and the
                // user's company.
                var hasFieldCompanyPermissions = item.AssignedFieldCompanyId == fieldCompanyId;
                var fieldSupportDoorConfiguration = item.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.RingFencedDynamic ||
                                                    item.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.RingFencedAllocated;

                if (hasFieldCompanyPermissions && fieldSupportDoorConfiguration && keyType == AppLockerKeyTypes.FieldCompanyFreeDoorKey)
                {
                    _logger.LogDebug($"{logMethodTag} - Valid door found for Key type of {nameof(AppLockerKeyTypes.FieldCompanyFreeDoorKey)} For: {nameof(availableForDynamicLockId)} [{availableForDynamicLockId}], {nameof(fieldPersonId)} [{fieldPersonId}]");
                    validLockIds.Add(availableForDynamicLockId);
                }

                // The carrier key check ignores the assigned company. Each key type matches only
                // one of the two checks, so an id is added at most once.
                if (item.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.PublicDynamic &&
                    keyType == AppLockerKeyTypes.CarrierFreeDoorKey)
                {
                    _logger.LogDebug($"{logMethodTag} - Valid door found for Key type of {nameof(AppLockerKeyTypes.CarrierFreeDoorKey)} For: {nameof(availableForDynamicLockId)} [{availableForDynamicLockId}], {nameof(fieldPersonId)} [{fieldPersonId}]");
                    validLockIds.Add(availableForDynamicLockId);
                }

            }

            return validLockIds;
        }
    }
}
