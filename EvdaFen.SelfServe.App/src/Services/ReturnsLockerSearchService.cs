/*
 * Answers the returns workflow's checks on a device: whether it has data connectivity, whether
 * site locker data can be fetched, which doors the user's keys may open, and whether other locker
 * banks are available. Each check first looks at the returns control toggles and, when they apply,
 * returns a toggle value instead of doing the real work. CheckSiteData fetches locker infos for
 * every known lock and stores them in the application fast cache. The door and other-bank checks
 * read that cache back, so site data must be fetched first for them to give real answers. Door
 * validity is worked out per key type by matching each dynamic-available lock's locker info
 * against the user's field company and the door configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config.Toggles;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using EvdaFen.SelfServe.Core.AppLocker;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Holds no mutable state of its own; state shared between calls lives in the application fast
    /// cache.
    /// </summary>
    public class ReturnsLockerSearchService : IReturnsLockerSearchService
    {
        private readonly ILogger _logger;
        private readonly ILockController _lockController;
        private readonly ILockerInfoService _lockerInfoService;
        private readonly IApplicationController _controller;
        /// <summary>
        /// Shared cache that CheckSiteData writes through UpdateFastCacheLockerInfoAtCurrentSites
        /// and that the door and other-bank checks read.
        /// </summary>
        private readonly IApplicationFastCache _applicationFastCache;
        private readonly IOtherLockerBanksService _otherLockerBanksService;
        private readonly IAppLockerKeyService _appLockerKeyService;
        private readonly IConnectivityService _connectivityService;
        /// <summary>
        /// Each public check tests UseControlToggles before doing real work; the connectivity and
        /// site-data checks also require ReturnsEnhancementsOn.
        /// </summary>
        private readonly IReturnsToggles _returnsToggles;

        /// <summary>
        /// Log prefix; each method appends its own name in brackets, e.g.
        /// [ReturnsLockerSearchService].[CheckSiteData].
        /// </summary>
        private static string ClassName => $"[{nameof(ReturnsLockerSearchService)}]";

        #region ctr
        public ReturnsLockerSearchService(ILogger logger,
            ILockController lockController,
            ILockerInfoService lockerInfoService,
            IApplicationController controller,
            IApplicationFastCache applicationFastCache,
            IOtherLockerBanksService otherLockerBanksService,
            IAppLockerKeyService appLockerKeyService,
            IConnectivityService connectivityService,
            IReturnsToggles returnsToggles)
        {
            _logger = logger;
            _lockController = lockController;
            _lockerInfoService = lockerInfoService;
            _controller = controller;
            _applicationFastCache = applicationFastCache;
            _otherLockerBanksService = otherLockerBanksService;
            _appLockerKeyService = appLockerKeyService;
            _connectivityService = connectivityService;
            _returnsToggles = returnsToggles;
        }

        #endregion

        #region IReturnsLockerSearchService
        public bool CheckConnectivity()
        {
            var className = ClassName + ".[" + nameof(CheckConnectivity) + "]";

            // The toggle value is used only when both ReturnsEnhancementsOn and UseControlToggles
            // are true; if either is false, the device's real connectivity is reported.
            var returnedValue = _returnsToggles.ReturnsEnhancementsOn
                                && _returnsToggles.UseControlToggles 
                                ?
                                _returnsToggles.Connected
                                :
                                _connectivityService.IsConnected;

            // Repeats the same condition so the log states which source produced the value.
            _logger.LogDebug(_returnsToggles.ReturnsEnhancementsOn && _returnsToggles.UseControlToggles 
                ? 
                $"{className} Using ReturnsControlToggles - data connectivity [{returnedValue}]"
                : 
                $"{className} Device status checked - data connectivity [{returnedValue}]");

            return returnedValue;
        }

        public async Task<bool> CheckSiteData()
        {
            var className = ClassName + ".[" + nameof(CheckSiteData) + "]";

            if (_returnsToggles.UseControlToggles && _returnsToggles.ReturnsEnhancementsOn)
            {
                var returnedValue = _returnsToggles.SiteDataRetrieved;

                _logger.LogDebug($"{className} Using ReturnsControlToggles - site data retrieved from API [{returnedValue}]");

                return returnedValue;
            }
            else
            {
                _logger.LogDebug($"{className} Connected - trying to obtain site data from API");

                // Ids of every lock the controller knows; if Locks is null the list is null and is
                // still passed to the service.
                var lockIds = _lockController.Locks?.All.Select(l => l.Id).ToList();
                // Materialised once so the cache update and the emptiness test below see the same
                // list; a null response stays null.
                var lockerInfos = (await _lockerInfoService.GetLockerInfosAtSitesAsync(lockIds))?.ToList();

                UpdateFastCacheLockerInfoAtCurrentSites(lockerInfos); //set LockerInfoListAtCurrentSite if any
                // Site data counts as retrieved only when at least one locker info came back; an
                // empty list gives false, the same as null.
                var returnedValue = lockerInfos != null && lockerInfos.Any();

                _logger.LogDebug($"{className} Connected - site data retrieved from API [{returnedValue}]");

                return returnedValue;
            }
        }

        /// <summary>
        /// Combines the doors usable with the field company free-door key and with carrier
        /// free-door keys into one list. Real results depend on LockerInfoAtCurrentSites having
        /// been filled by CheckSiteData.
        /// </summary>
        public async Task<IList<IAppLockModel>> GetValidDoors()
        {
            var className = ClassName + ".[" + nameof(GetValidDoors) + "]";

            IList<IAppLockModel> validDoorsForFreeDoorKey = new List<IAppLockModel>();
            IList<IAppLockModel> validDoorsForCarrierKey = new List<IAppLockModel>();

            // Unlike the connectivity and site-data checks, this branch does not also require
            // ReturnsEnhancementsOn.
            if(_returnsToggles.UseControlToggles)
            { 
                var returnedValue = _returnsToggles.ValidDoor;
                _logger.LogDebug($"{className} Using ReturnsControlToggles - valid door from API [{returnedValue}]");

                // When the toggle says a valid door exists, all dynamic-available locks are
                // returned; otherwise, or when there are none, an empty list is returned.
                if (returnedValue)
                {
                    if (_lockController.Locks?.AvailableForDynamic != null)
                        return _lockController.Locks?.AvailableForDynamic;
                }

                return new List<IAppLockModel>();
            }

            else
            {
                // Without any dynamic-available locks there is nothing to match, so the key
                // services are not queried.
                if (_lockController.Locks?.AvailableForDynamic == null)
                    return new List<IAppLockModel>();

                // A key type is evaluated only if the key service returns at least one key of that
                // type; only the presence of keys is used, not their contents.
                var fieldCompanyFreeDoorKeys = await _appLockerKeyService.GetFieldCompanyFreeDoorKey();
                if (fieldCompanyFreeDoorKeys != null && fieldCompanyFreeDoorKeys.Any())
                {
                    // Both key types pass the same user ids parsed with int.Parse; the helper uses
                    // the person id only in log messages.
                    validDoorsForFreeDoorKey = GetValidDoors(AppLockerKeyTypes.FieldCompanyFreeDoorKey,
                                                             int.Parse(_controller.UserInfo.FieldPersonId),
                                                             int.Parse(_controller.UserInfo.FieldCompanyId));
                }

                var carrierKeys = await _appLockerKeyService.GetCarrierFreeDoorKeys();
                if (carrierKeys != null && carrierKeys.Any())
                {
                    validDoorsForCarrierKey = GetValidDoors(AppLockerKeyTypes.CarrierFreeDoorKey, 
                                                            int.Parse(_controller.UserInfo.FieldPersonId), 
                                                            int.Parse(_controller.UserInfo.FieldCompanyId));
                }

                // Union drops a door present in both lists, using the model's equality, and keeps
                // first-seen order.
                return validDoorsForFreeDoorKey.Union(validDoorsForCarrierKey).ToList();
            }
        }

        /// <summary>
        /// The result comes from the other-banks service, given the cached locker infos, all of the
        /// device's locks and the user's field company id.
        /// </summary>
        public bool CheckAvailableDoorsAtSiteNotFoundInScan()
        {
            var className = ClassName + ".[" + nameof(CheckAvailableDoorsAtSiteNotFoundInScan) + "]";

            if (App.ReturnsToggles.UseControlToggles)
            {
                var returnedValue = _returnsToggles.AvailableDoorsAtSiteNotFoundInScan;
                _logger.LogDebug($"{className} Using ReturnsControlToggles - available doors at site not found in scan from API [{returnedValue}]");

                return returnedValue;
            }

            var lockerInfoAtCurrentSites = _applicationFastCache.LockerInfoAtCurrentSites;
            var allLocks = _lockController.Locks?.All?.ToList();
            var otherLockerBankAvailable = _otherLockerBanksService.ReturnOtherLockerBanks(lockerInfoAtCurrentSites, allLocks, UserInfoExtensions.FieldCompanyId(_controller.UserInfo));

            // A null or an empty result from the service both mean no other bank is available.
            return otherLockerBankAvailable != null && otherLockerBankAvailable.Any();
        }
        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Update Cache
        ///
        /// PRE - Ensure this is called in all run time paths that setup the list of LockerInfos,
        ///       otherwise due to caching a present but incorrect state path will be taken.
        ///       This caching has been done for performance on the options screen.
        /// </summary>
        /// <param name="lockerInfos">List of SWI associated with this devices sites</param>
        private void UpdateFastCacheLockerInfoAtCurrentSites(List<LockerInfo> lockerInfos)
        {
            // An empty list is cached as null, so readers see either null or a non-empty list.
            if (lockerInfos == null || !lockerInfos.Any())
            {
                _applicationFastCache.LockerInfoAtCurrentSites = null;
                return;
            }

            _applicationFastCache.LockerInfoAtCurrentSites = lockerInfos;
        }

        /// <summary>
        /// Returns the dynamic-available locks whose cached info fits the key type. Field company
        /// keys need the info's assigned company to equal the user's and a ring-fenced
        /// configuration; carrier keys need a public dynamic configuration.
        /// </summary>
        private IList<IAppLockModel> GetValidDoors(AppLockerKeyTypes keyType, int? fieldPersonId, int? fieldCompanyId)
        {
            var className = ClassName + ".[" + nameof(GetValidDoors) + "]";

            var availableForDynamicLocks = new List<IAppLockModel>();

            // The loop below dereferences Locks without a null check, so this guard has to come
            // first.
            if (_lockController.Locks == null)
                return availableForDynamicLocks;

            var lockIds = _lockController.Locks?.All.Select(l => l.Id).ToList();

            // Cached infos narrowed to this device's locks. If the cache is null this stays null,
            // no lock finds an info, and the result is empty.
            var lockerInfos = _applicationFastCache.LockerInfoAtCurrentSites?.Where(r => lockIds.Contains(r.LockId)).ToList();             

            // On each pass, before matching, the code checks whether every filtered info belongs
            // to this lock with an Unknown configuration. For example, a single lock 7 whose only
            // info is Unknown makes the method return every available door. All is also true for
            // an empty filtered list, so a non-null cache holding no info for these locks returns
            // every available door as well.
            foreach (var availableForDynamicLock in _lockController.Locks.AvailableForDynamic)
            {
                // check if lock info is missing, devices support doors >= FieldSupportDoorConfiguration Version 3.6.1
                // otherwise match the FieldCompanyFreeDoorKey to the Lock
                if (lockerInfos?.All(r => r.LockId == availableForDynamicLock.Id && r.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.Unknown) == true)
                {
                    return _lockController.Locks.AvailableForDynamic; // then return all available doors
                }

                // Only the first info for the lock is used if there are several; a lock without
                // one is skipped and the loop moves on.
                var lockerInfo = lockerInfos?.FirstOrDefault(r => r.LockId == availableForDynamicLock.Id);
                if (lockerInfo == null)
                {
                    _logger.LogDebug($"{className} - No Lock Info found for Lock {availableForDynamicLock.Id}");
                    continue;
                }

                // Example: an info with AssignedFieldCompanyId 12 and RingFencedAllocated matches
                // a field company key for a user whose company id parses to 12; the same info
                // never matches a carrier key.
                var matchesRequesterFieldCompanyId = lockerInfo.AssignedFieldCompanyId == fieldCompanyId;
                var isFieldSupportDoorConfigurationValid = lockerInfo.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.RingFencedDynamic || lockerInfo.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.RingFencedAllocated;
                if (matchesRequesterFieldCompanyId && isFieldSupportDoorConfigurationValid && keyType == AppLockerKeyTypes.FieldCompanyFreeDoorKey)
                {
                    _logger.LogDebug($"{className} - Valid door found for Key type of {AppLockerKeyTypes.FieldCompanyFreeDoorKey} For: {nameof(availableForDynamicLock.Id)} [{ availableForDynamicLock.Id }], {nameof(fieldPersonId)} [{ fieldPersonId }]");
                    availableForDynamicLocks.Add(availableForDynamicLock);
                    continue;
                }
                // Public dynamic doors are valid for carrier keys whatever company is assigned.
                if (lockerInfo.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.PublicDynamic && keyType == AppLockerKeyTypes.CarrierFreeDoorKey)
                {
                    _logger.LogDebug($"{className} - Valid door found for Key type of {AppLockerKeyTypes.CarrierFreeDoorKey} For: {nameof(availableForDynamicLock.Id)} [{ availableForDynamicLock.Id }], {nameof(fieldPersonId)} [{ fieldPersonId }]");
                    availableForDynamicLocks.Add(availableForDynamicLock);
                    continue;
                }
            }
            // Order follows AvailableForDynamic; locks with no info or a non-matching
            // configuration are left out.
            return availableForDynamicLocks;
        }
        #endregion
    }
}
