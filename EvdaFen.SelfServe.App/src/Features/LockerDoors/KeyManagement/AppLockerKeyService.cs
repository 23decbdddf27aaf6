/*
 * Controls access to a field person's locker-opening keys and picks out keys of one type from the
 * stored key set. Each key getter runs its checks in a fixed order and stops at the first failure.
 * The checks are that the current user's field company has app box opening enabled, that the user
 * is provisioned, and, for every getter except LoadKeysForFieldPerson, the dynamic-access check.
 * Only after they pass does a getter load the person's AppLockerUserKeys through the entity
 * service and filter them by key type. Each check reads the current user info again. Deleting and
 * refreshing keys go straight to the entity service with no checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.Core.AppLocker;
using Polly;
using Xamarin.Essentials;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement
{
    public class AppLockerKeyService : IAppLockerKeyService
    {
        /// <summary>
        /// Source of each field person's key set, looked up by field person id, and used for
        /// loading, deleting and refreshing keys.
        /// </summary>
        private readonly IEntityService<AppLockerUserKeys> _appLockerUserKeysEntityService;
        private readonly ILogger _logger;
        private readonly IEntityService<FieldCompanyConfiguration> _configurationService;
        private readonly IUserInfoService _userInfoService;

        public AppLockerKeyService(IEntityService<AppLockerUserKeys> entityService, ILogger logger, IEntityService<FieldCompanyConfiguration> configurationService, IUserInfoService userInfoService)
        {
            _appLockerUserKeysEntityService = entityService;
            _logger = logger;
            _configurationService = configurationService;
            _userInfoService = userInfoService;
        }

        /// <summary>
        /// Returns null when the company is not enabled or the user is not provisioned, and the
        /// provisioning check runs only if the first check passed. Otherwise it returns whatever
        /// the entity service gives for the id, which may itself be null.
        /// </summary>
        public async Task<AppLockerUserKeys> LoadKeysForFieldPerson(int fieldPersonId)
        {
            var meetsPreConditions = await FieldPersonIsEnabledToOpenLockers();

            if (meetsPreConditions)
                meetsPreConditions = await FieldPersonIsProvisionedToOpenLockers();

            if (!meetsPreConditions)
            {
                _logger.LogDebug($"No attempt made to get keys");
                return null;
            }

            _logger.LogDebug($"LoadKeysForFieldPerson {fieldPersonId}");
            return await _appLockerUserKeysEntityService.GetEntity(fieldPersonId);
        }

        /// <summary>
        /// Returns the value of the first EngineerKey in the set, wrapped with the person id. It
        /// returns null when any check fails, when the set or its key list is missing, or when no
        /// key of that type exists.
        /// </summary>
        public async Task<FieldUserAppLockerKey> GetEngineerKeyForFieldPerson(int fieldPersonId)
        {
            _logger.LogDebug($"GetEngineerKeyForFieldPerson {fieldPersonId}");

            var meetsPreConditions = await FieldPersonIsEnabledToOpenLockers();

            if (meetsPreConditions)
                meetsPreConditions = await FieldPersonIsProvisionedToOpenLockers();

            if (meetsPreConditions)
                meetsPreConditions = await FieldPersonHasDynamicAccess();

            if (!meetsPreConditions)
            {
                _logger.LogDebug($"No attempt made to get Engineer key for field person [{fieldPersonId}]");
                return null;
            }

            // LoadKeysForFieldPerson repeats the enabled and provisioned checks before fetching,
            // so the user info and configuration are read again here.
            var keySet = await LoadKeysForFieldPerson(fieldPersonId);

            var engineerKey = keySet?.AppLockerKeys?.FirstOrDefault(z => z.KeyType == AppLockerKeyTypes.EngineerKey);

            if (engineerKey == null)
            {
                _logger.LogDebug($"No engineer key found for field person [{fieldPersonId}]");
                return null;
            }

            return new FieldUserAppLockerKey()
            {
                FieldUserId = fieldPersonId,
                FieldUserKey = engineerKey.KeyValue
            };
        }

        public async Task<List<FieldUserAppLockerKey>> GetEngineerTempAccssKeyForFieldPerson(int fieldPersonId)
        {
            _logger.LogDebug($"{nameof(GetEngineerTempAccssKeyForFieldPerson)} {fieldPersonId}");

            var meetsPreConditions = await FieldPersonIsEnabledToOpenLockers();

            if (meetsPreConditions)
                meetsPreConditions = await FieldPersonIsProvisionedToOpenLockers();

            if (meetsPreConditions)
                meetsPreConditions = await FieldPersonHasDynamicAccess();

            if (!meetsPreConditions)
            {
                _logger.LogDebug($"No attempt made to get Engineer Temp Access key for field person [{fieldPersonId}]");
                return null;
            }

            var keySet = await LoadKeysForFieldPerson(fieldPersonId);

            // Keeps only temporary access keys with a non-blank value whose expiry is now or
            // later. The comparison uses UTC ticks, so time zone offsets don't affect it, and a
            // key that expires exactly at the current tick still passes.
            var engineerKey = keySet?.AppLockerKeys?.Where(key => key.KeyType == AppLockerKeyTypes.EngineerTemporaryAccessKey &&
                                                                  !string.IsNullOrWhiteSpace(key.KeyValue) &&
                                                                  (key.ExpiryTime.UtcTicks >= DateTimeOffset.UtcNow.UtcTicks))
                                                    .Select(key => new FieldUserAppLockerKey()
                                                    {
                                                        FieldUserId = fieldPersonId,
                                                        FieldUserKey = key.KeyValue
                                                    })
                                                    .ToList();

            // An empty result is turned into null, so callers get null both when a check fails and
            // when no usable key exists, and never an empty list.
            if (engineerKey == null || engineerKey.Count == 0)
            {
                _logger.LogDebug($"No engineer temp key found for field person [{fieldPersonId}]");
                return null;
            }
            return engineerKey;
        }

        public async Task<List<CarrierFreeDoorKey>> GetCarrierFreeDoorKeys()
        {
            _logger.LogDebug("GetCarrierFreeDoorKey");

            var meetsPreConditions = await FieldPersonIsEnabledToOpenLockers();

            if (meetsPreConditions)
                meetsPreConditions = await FieldPersonIsProvisionedToOpenLockers();

            if (meetsPreConditions)
                meetsPreConditions = await FieldPersonHasDynamicAccess();

            // The id comes from the current user info rather than a parameter, and it is read
            // before the check result is acted on so it can appear in the log.
            var fieldPersonId = (await _userInfoService.GetUserInfo()).FieldPersonId();

            if (!meetsPreConditions)
            {
                _logger.LogDebug($"No attempt made to get carrier free door key for field person [{fieldPersonId}]");
                // Unlike the engineer key getters, this method and GetFieldCompanyFreeDoorKey
                // return an empty list rather than null on every failure path.
                return new List<CarrierFreeDoorKey>();
            }

            var keySet = await LoadKeysForFieldPerson(fieldPersonId);

            if (keySet == null || keySet.AppLockerKeys == null)
            {
                return new List<CarrierFreeDoorKey>();
            }

            // Each carrier free door key with a non-blank value becomes an active
            // CarrierFreeDoorKey with CarrierId fixed at 0. For example, two such keys, one of
            // them blank, give a list of one.
            return keySet.AppLockerKeys.Where(z => z.KeyType == AppLockerKeyTypes.CarrierFreeDoorKey)
                                       .Where(key => key != null && !string.IsNullOrWhiteSpace(key.KeyValue))
                                       .Select(key => new CarrierFreeDoorKey()
                                       {
                                           CarrierId = 0,
                                           FreeDoorKey = key.KeyValue,
                                           IsActive = true
                                       })
                                       .ToList();
        }

        public async Task<List<string>> GetFieldCompanyFreeDoorKey()
        {
            _logger.LogDebug("GetFieldCompanyKeyFreeDoorKey");

            var meetsPreConditions = await FieldPersonIsEnabledToOpenLockers();

            if (meetsPreConditions)
                meetsPreConditions = await FieldPersonIsProvisionedToOpenLockers();

            if (meetsPreConditions)
                meetsPreConditions = await FieldPersonHasDynamicAccess();

            var fieldPersonId = (await _userInfoService.GetUserInfo()).FieldPersonId();

            if (!meetsPreConditions)
            {
                _logger.LogDebug($"No attempt made to get field company free door key for field person [{fieldPersonId}]");
                return new List<string>();
            }

            var keySet = await LoadKeysForFieldPerson(fieldPersonId);

            if (keySet == null || keySet.AppLockerKeys == null)
            {
                return new List<string>();
            }

            // Returns only the raw values of the non-blank field company free door keys, in the
            // order they are stored.
            return keySet.AppLockerKeys.Where(z => z.KeyType == AppLockerKeyTypes.FieldCompanyFreeDoorKey)
                                       .Where(z => !string.IsNullOrWhiteSpace(z.KeyValue))
                                       .Select(x => x.KeyValue)
                                       .ToList();
        }

        /// <summary>
        /// Removes the stored key set for the id without running any of the access checks.
        /// </summary>
        public void DeleteKeys(int fieldPersonId)
        {
            _appLockerUserKeysEntityService.DeleteEntity(fieldPersonId);
        }

        /// <summary>
        /// Looks up the configuration for the current user's field company. The result depends only
        /// on its AppBoxOpening.Enabled flag and not on any particular field person.
        /// </summary>
        public async Task<bool> FieldPersonIsEnabledToOpenLockers()
        {
            var userInfo = await _userInfoService.GetUserInfo();
            var configuration = await _configurationService.GetEntity(userInfo.FieldCompanyId());

            var appBoxOpeningEnabled = configuration.AppBoxOpening.Enabled;

            if (appBoxOpeningEnabled)
            {
                return true;
            }

            _logger.LogDebug($"Field company not enabled to open app lockers");
            return false;
        }

        public async Task<bool> FieldPersonIsProvisionedToOpenLockers()
        {
            var userInfo = await _userInfoService.GetUserInfo();

            var isProvisioned = userInfo.HasBeenProvisioned();

            if (isProvisioned)
            {
                return true;
            }

            _logger.LogDebug($"Field user has not been provisioned");
            return false;
        }

        /// <summary>
        /// Gives the same answer as FieldPersonIsProvisionedToOpenLockers: true exactly when the
        /// user info reports the user as provisioned.
        /// </summary>
        public async Task<bool> FieldPersonHasDynamicAccess()
        {
            var userInfo = await _userInfoService.GetUserInfo();

            var isProvisioned = userInfo.HasBeenProvisioned();

            if (isProvisioned)
            {
                return true;
            }

            _logger.LogDebug($"Field user has not been provisioned");
            return false;
        }

        public async Task<bool> RefreshKeysForFieldPerson(int fieldPersonId)
        {
            // True when the entity service's refresh for the id returns a non-null result; the
            // refreshed key set itself is not handed back.
            return await _appLockerUserKeysEntityService.RefreshAsync(fieldPersonId) != null;
        }

        public async Task<bool> RefreshCarrierFreeDoorKeys()
        {
            // Uses the parameterless RefreshAsync overload of the same user keys entity service
            // and reports success the same way, as a non-null result.
            return await _appLockerUserKeysEntityService.RefreshAsync() != null;
        }
    }
}
