/*
 * Builds the locker open operations for the current engineer from keys supplied by the app locker
 * key service and from entries in the door history store. Each public method reads the current
 * user through UserInfoValid, which caches it in _userInfo. The private helpers then read that
 * cached user, so they must only run after that check has passed. Collection lists combine the
 * field person's engineer key with any temporary access keys. Return lists combine field company
 * and carrier free door keys, and reopen requests reuse the key stored for a door that was already
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.Enums;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.Core.AppLocker;
using EvdaFen.SelfServe.Core.Enums;

namespace EvdaFen.SelfServe.App.Services
{
    public class DynamicOpenOperationService : IDynamicOpenOperationService
    {
        private static string ClassName =>
            "[DynamicOpenOperationService]";

        private readonly IAppLockerKeyService _appLockerKeyService;
        private readonly ILogger _logger;
        private readonly IDoorHistoryStore _historyStore;
        private readonly IApplicationController _applicationController;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Set by every call to UserInfoValid and read by the helpers below. It holds whichever
        /// user the application controller had at the last check, and that state is shared across
        /// calls on this instance.
        /// </summary>
        private UserInfo _userInfo;

        public DynamicOpenOperationService(
            IAppLockerKeyService appLockerKeyService, 
            ILogger logger, 
            IDoorHistoryStore historyStore,
            IApplicationController applicationController,
            ISettingsService settingsService)
        {
            _settingsService = settingsService;
            _appLockerKeyService = appLockerKeyService;
            _logger = logger;
            _historyStore = historyStore;
            _applicationController = applicationController;
        }

        /// <summary>
        /// Returns an empty list, not null, when there is no user. Otherwise the engineer key
        /// operation, if any, comes first, followed by one operation per temporary access key. For
        /// example, one engineer key and two temporary keys give three operations.
        /// </summary>
        public async Task<List<EngineerCollectionOperation>> GetEngineerCollectionOpenOperationsAsync()
        {
            var openOperations = new List<EngineerCollectionOperation>();

            if (!UserInfoValid())
                return openOperations;

            // Null when the key service finds no engineer key for the field person, in which case
            // only temporary access operations are returned.
            var fieldCompanyOp = await GetEngineerCollectionOperationAsync();
            if (fieldCompanyOp != null)
                openOperations.Add(fieldCompanyOp);

            var tempAccessOps = await GetEngineerTempAccessOpenOperationsAsync();
            if (tempAccessOps != null)
                openOperations.AddRange(tempAccessOps);

            return openOperations;
        }
        
        /// <summary>
        /// Empty when there is no user. Otherwise field company free door operations come first,
        /// followed by carrier free door operations, in that order.
        /// </summary>
        public async Task<List<EngineerReturnOperation>> GetEngineerReturnOpenOperationsAsync()
        {
            var openOperations = new List<EngineerReturnOperation>();

            if (!UserInfoValid())
                return openOperations;

            var fieldCompanyOps = await GetFieldCompanyReturnOpenOperationsAsync();
            if (fieldCompanyOps != null)
                openOperations.AddRange(fieldCompanyOps);

            var carrierOps = await GetCarrierReturnOpenOperationsAsync();
            if (carrierOps != null)
                openOperations.AddRange(carrierOps);

            return openOperations;
        }

        /// <summary>
        /// Never returns null: without a user the operation is still built from the hash, but with
        /// account id 0.
        /// </summary>
        public CollectionCodeOperation GetCollectionCodeOperation(string hash)
        {
            return UserInfoValid() 
                ? new CollectionCodeOperation(hash, _userInfo.UserAccountId()) 
                : new CollectionCodeOperation(hash, 0);
        }

        /// <summary>
        /// Returns null when the door is not in the opened collection door history, or, unless
        /// anonymous is set, when no user is found. With anonymous set the user check is skipped
        /// and account id 0 is used, so _userInfo is never read on that path.
        /// </summary>
        public EngineerCollectionReopenOperation GetEngineerCollectionReopenOperation(int lockId, bool anonymous = false)
        {
            var methodId = ClassName + ".[GetEngineerCollectionReopenOperation]";

            _logger.LogDebug($"{methodId} Preparing to Engineer Collection Reopen lock id [{lockId}]");
            if (!anonymous && !UserInfoValid()) 
                 return null;
            
            // Takes the first history entry for this lock, and a null history list also yields
            // null through the ?. operator. For example, with entries for locks 3 and 5 and lockId
            // 5, the key stored for lock 5 is reused.
            var doorHistory = _historyStore.GetOpenedCollectionDoors()?.FirstOrDefault(l => l.lockId == lockId);
            if (doorHistory == null)
            {
                _logger.LogDebug($"{methodId} lock id [{lockId}] not in opened collection door history - not re-opening locker");
                return null;
            }
            
            _logger.LogDebug($"{methodId} Door to reopen: {doorHistory.lockId}. Datetime last opened: {doorHistory.dateTime}");
            var userAccountId = anonymous ? 0 : _userInfo.UserAccountId();
            return new EngineerCollectionReopenOperation(doorHistory.key, userAccountId);
        }

        /// <summary>
        /// Same steps as the collection reopen, but a user is always required and the opened return
        /// door history is searched instead.
        /// </summary>
        public EngineerReturnReopenOperation GetEngineerReturnReopenOperation(int lockId)
        {
            var methodId = ClassName + ".[GetEngineerReturnReopenOperation]";

            _logger.LogDebug($"{methodId} Preparing to Engineer Return Reopen lock id [{lockId}]");
            if (!UserInfoValid()) return null;

            var doorHistory = _historyStore.GetOpenedReturnDoors()?.FirstOrDefault(l => l.lockId == lockId);
            if (doorHistory == null)
            {
                _logger.LogDebug($"{methodId} lock id [{lockId}] not in opened return door history - not re-opening locker");
                return null;
            }
            
            _logger.LogDebug($"{methodId} Door to reopen: {doorHistory.lockId}. Datetime last opened: {doorHistory.dateTime}");
            return new EngineerReturnReopenOperation(doorHistory.key, _userInfo.UserAccountId());
        }

        /// <summary>
        /// Reloads _userInfo from the application controller on every call, so a change of user
        /// between calls is picked up. Logs and returns false when there is no user.
        /// </summary>
        private bool UserInfoValid()
        {
            var methodId = ClassName + ".[UserInfoValid]";
            _userInfo = _applicationController.UserInfo;

            if (_userInfo == null)
            {
                _logger.LogDebug(methodId + " - No user info found.");
                return false;
            }

            return true;
        }

        private async Task<EngineerCollectionOperation> GetEngineerCollectionOperationAsync()
        {
            var methodId = ClassName + ".[GetEngineerCollectionOperationAsync]";
            var fieldCompanyKey = await _appLockerKeyService.GetEngineerKeyForFieldPerson(_userInfo.FieldPersonId());

            if (fieldCompanyKey == null)
                return null;

            _logger.LogDebug($"{methodId} Using field user key {fieldCompanyKey.FieldUserKey.Mask()} and User Account Id [{_userInfo.UserAccountId()}]");

            // Read with false given as its default, and passed into the operation alongside the
            // EngineerKey key type.
            var allowNotFieldCertifiedAccess = _settingsService.GetBoolSetting(Setting.IsNotFieldCertifiedAccessEnabled, false);

            return new EngineerCollectionOperation(fieldCompanyKey.FieldUserKey, _userInfo.UserAccountId(), AppLockerKeyTypes.EngineerKey, allowNotFieldCertifiedAccess);
        }

        private async Task<List<EngineerCollectionOperation>> GetEngineerTempAccessOpenOperationsAsync()
        {
            var methodId = ClassName + ".[GetEngineerTempAccessOpenOperationsAsync]";
            var openOperations = new List<EngineerCollectionOperation>();
            // A null result is treated as having no keys, so the method returns an empty list
            // rather than null.
            var tempAccessKeys = await _appLockerKeyService.GetEngineerTempAccssKeyForFieldPerson(_userInfo.FieldPersonId());

            if (tempAccessKeys == null)
                return openOperations;
            
            foreach (var key in tempAccessKeys)
            {
                _logger.LogDebug($"{methodId} Using engineer temp access key {key.FieldUserKey.Mask()} and User Account Id [{_userInfo.UserAccountId()}]");

                // The setting is read again for each key, so every temporary access operation
                // carries the value that was current when it was built.
                var allowNotFieldCertifiedAccess = _settingsService.GetBoolSetting(Setting.IsNotFieldCertifiedAccessEnabled, false);
                var op = new EngineerCollectionOperation(key.FieldUserKey, _userInfo.UserAccountId(), AppLockerKeyTypes.EngineerTemporaryAccessKey, allowNotFieldCertifiedAccess);
                openOperations.Add(op);
            }

            return openOperations;
        }
        
        private async Task<List<EngineerReturnOperation>> GetFieldCompanyReturnOpenOperationsAsync()
        {
            var methodId = ClassName + ".[GetFieldCompanyReturnOpenOperationsAsync]";
            var openOperations = new List<EngineerReturnOperation>();

            // Field company keys are used directly as the key value, whereas carrier entries below
            // supply theirs through FreeDoorKey. A null result gives an empty list.
            var fieldCompanyFreeDoorKeys = await _appLockerKeyService.GetFieldCompanyFreeDoorKey();
            if (fieldCompanyFreeDoorKeys == null)
                return openOperations;
            
            foreach (var key in fieldCompanyFreeDoorKeys)
            {
                _logger.LogDebug($"{methodId} Using field company free door key {key.Mask()} and User Account Id [{_userInfo.UserAccountId()}]");
                var op = new EngineerReturnOperation(key, _userInfo.UserAccountId(), AppLockerKeyTypes.FieldCompanyFreeDoorKey);
                openOperations.Add(op);
            }

            return openOperations;
        }
        
        private async Task<List<EngineerReturnOperation>> GetCarrierReturnOpenOperationsAsync()
        {
            var methodId = ClassName + ".[GetCarrierReturnOpenOperationsAsync]";
            var openOperations = new List<EngineerReturnOperation>();
            var carrierFreeDoorKeys = await _appLockerKeyService.GetCarrierFreeDoorKeys();

            if (carrierFreeDoorKeys == null)
                return openOperations;
            
            foreach (var key in carrierFreeDoorKeys)
            {
                _logger.LogDebug($"{methodId} Using carrier free door key {key.FreeDoorKey.Mask()} and User Account Id [{_userInfo.UserAccountId()}]");
                var op = new EngineerReturnOperation(key.FreeDoorKey, _userInfo.UserAccountId(), AppLockerKeyTypes.CarrierFreeDoorKey);
                openOperations.Add(op);
            }

            return openOperations;
        }
    }
}
