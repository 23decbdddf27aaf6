/*
 * Builds lists of LockOpenInstruction objects, each pairing a lock with an open operation (and,
 * for most builds, a key type), for engineer collections, engineer returns, one-time collection
 * codes and reopens. Every public method first calls LockOpenInstructionsInitialise, which
 * refreshes the shared _userInfo field from the application controller and says whether there is
 * anything to do. The builders then read _userInfo for validation, key lookup and logging.
 * Operations come from the dynamic open operation service. Collection and return builds can filter
 * each candidate through the validator, using delivery or locker data fetched once per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockSDK.SeldavanUtils;
using EvdaFen.Enums;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.Core.AppLocker;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.Common.Services;
using EvdaFen.SelfServe.Core.Enums;
using Setting = EvdaFen.SelfServe.Core.Enums.Setting;

namespace EvdaFen.SelfServe.App.Services
{
    public class LockOpenInstructionService : ILockOpenInstructionService
    {
        private readonly ILogger _logger;
        private readonly IDynamicOpenOperationService _dynamicOpenOperationService;
        private readonly IApplicationController _applicationController;
        private readonly IOpenInstructionValidator _openInstructionValidator;
        private readonly ILockerInfoService _lockerInfoService;
        private readonly IDeliveryInfoService _deliveryInfoService;
        private readonly IOtaEncryptionService _otaEncyption;
        private readonly IEntityService<AppLockerUserKeys> _appLockerUserKeysEntityService;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// The current user, overwritten by LockOpenInstructionsInitialise at the start of each
        /// public call and read by the later steps of that call. It is null when the application
        /// controller has no user, and only anonymous builds accept that.
        /// </summary>
        private UserInfo _userInfo;

        private static string ClassName => "[LockOpenInstructionService]";

        public LockOpenInstructionService(
            ILogger logger,
            IDynamicOpenOperationService dynamicOpenOperationService,
            IApplicationController applicationController,
            ILockerInfoService lockerInfoService,
            IDeliveryInfoService deliveryInfoService,
            IOpenInstructionValidator openInstructionValidator,
            IOtaEncryptionService otaEncryption,
            IEntityService<AppLockerUserKeys> appLockerUserKeysEntityService,
            ISettingsService settingsService)
        {
            _logger = logger;
            _dynamicOpenOperationService = dynamicOpenOperationService;
            _applicationController = applicationController;
            _lockerInfoService = lockerInfoService;
            _deliveryInfoService = deliveryInfoService;
            _openInstructionValidator = openInstructionValidator;
            _otaEncyption = otaEncryption;
            _appLockerUserKeysEntityService = appLockerUserKeysEntityService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Creates one instruction per operation and lock pair, looping over operations first. With
        /// 2 operations and 3 locks the list holds up to 6 entries: the three locks for the first
        /// operation, then the three for the second. The lock and field person pairs from
        /// deliveries are fetched once, before the loops, and reused for every validity check.
        /// </summary>
        public async Task<List<LockOpenInstruction>> CreateCollectionLockOpenInstructionsAsync(
            IList<IAppLockModel> locksToOpen, bool validCollectionsOnly)
        {
            var methodId = $"{ClassName}.[CreateCollectionLockOpenInstructionsAsync]";

            var lockOpenInstructions = new List<LockOpenInstruction>();

            if (!LockOpenInstructionsInitialise(locksToOpen))
                return lockOpenInstructions;

            var openOperations = await _dynamicOpenOperationService.GetEngineerCollectionOpenOperationsAsync();

            var lockFieldPersonList = await GetLockAndFieldPersonDataFromDelivery();

            foreach (var operation in openOperations)
            {
                foreach (var appLockModel in locksToOpen)
                {
                    var lockOpenInstruction = new LockOpenInstruction
                    {
                        Lock = appLockModel,
                        Operation = operation,
                        KeyType = operation.KeyType
                    };

                    // When false, every pair is added without calling the validator.
                    if (validCollectionsOnly)
                    {
                        if (!_openInstructionValidator.IsValidCollection(lockOpenInstruction,
                            _userInfo.FieldPersonId.AsInt().Value, lockFieldPersonList))
                            continue; //Skip adding the lock open instruction.
                    }

                    _logger.LogDebug(
                        $"{methodId} - Adding lock open instruction for lock {appLockModel.Id} and User Account Id [{_userInfo.UserAccountId()}]");
		            lockOpenInstructions.Add(lockOpenInstruction);
                }
                
            }

            return lockOpenInstructions;
        }

        /// <summary>
        /// Passes anonymous as true, so no signed-in user is needed. Each lock gets its own
        /// operation because the one-time-access hash input includes that lock's Id as well as the
        /// company and collection codes. These instructions always use CollectionCodeKey.
        /// </summary>
        public List<LockOpenInstruction> CreateCollectionCodeLockOpenInstructionsAsync(
            IList<IAppLockModel> locksToOpen, string companyCode, string collectionCode)
        {
	        var methodId = $"{ClassName}.[CreateCollectionCodeLockOpenInstructionsAsync]";

            var lockOpenInstructions = new List<LockOpenInstruction>();

	        if (!LockOpenInstructionsInitialise(locksToOpen, true))
		        return lockOpenInstructions;

            foreach (var appLockModel in locksToOpen)
            {
	            var otaHash = _otaEncyption.GenerateHash(
		            new OneTimeAccessHashParams(companyCode, collectionCode, appLockModel.Id));

                var operation = _dynamicOpenOperationService.GetCollectionCodeOperation(otaHash);

                var lockOpenInstruction = new LockOpenInstruction
                {
                    Lock = appLockModel,
                    Operation = operation,
                    KeyType = AppLockerKeyTypes.CollectionCodeKey
                };

                _logger.LogDebug(
                    $"{methodId} - Adding Collection Code instruction for lock {appLockModel.Id}");
                lockOpenInstructions.Add(lockOpenInstruction);
            }

	        return lockOpenInstructions;
        }

        /// <summary>
        /// Uses the same operation-first loop as collections. Locker infos for lockIds are fetched
        /// online once and passed to each validity check, together with the user's field person id
        /// and field company id. The ?. leaves lockerInfo null when the service returns null.
        /// </summary>
        public async Task<List<LockOpenInstruction>> CreateReturnLockOpenInstructionsAsync(IList<IAppLockModel> locksToOpen, bool validReturnsOnly, IList<int> lockIds)
        {
	        var methodId = $"{ClassName}.[CreateReturnLockOpenInstructionsAsync]";

			var lockOpenInstructions = new List<LockOpenInstruction>();

	        if (!LockOpenInstructionsInitialise(locksToOpen))
		        return lockOpenInstructions;

	        var openOperations = await _dynamicOpenOperationService.GetEngineerReturnOpenOperationsAsync();

            var lockerInfo = (await _lockerInfoService.GetLockerInfosAsync(lockIds, AccessStrategy.Online))?.ToList();

            foreach (var operation in openOperations)
	        {
		        foreach (var appLockModel in locksToOpen)
		        {
			        var lockOpenInstruction = new LockOpenInstruction
			        {
				        Lock = appLockModel,
				        Operation = operation,
				        KeyType = operation.KeyType
			        };

			        if (validReturnsOnly)
			        {
				        if (!_openInstructionValidator.IsValidReturn(lockOpenInstruction,
					        _userInfo.FieldPersonId.AsInt().Value, _userInfo.FieldCompanyId.AsInt().Value, lockerInfo))
					        continue; //Skip adding the lock open instruction.
			        }

			        _logger.LogDebug(
				        $"{methodId} - Adding lock open instruction for lock {appLockModel.Id} and User Account Id [{_userInfo.UserAccountId()}]");
			        lockOpenInstructions.Add(lockOpenInstruction);
				}
	        }

	        return lockOpenInstructions;
        }

#region Reopen Instructions
		/// <summary>
		/// Only locks in the RandomCodeIssued state can yield an instruction, and only when a
		/// reopen operation exists for them. ContainsReturn locks are logged and skipped, and any
		/// other state falls through the switch with nothing added. These instructions set no
		/// KeyType.
		/// </summary>
		public List<LockOpenInstruction> CreateCollectionCodeReopenLockOpenInstructions(IList<IAppLockModel> locksToOpen, bool anonymous)
		{
			var methodId = $"{ClassName}.[CreateCollectionCodeReopenLockOpenInstructions]";

			var lockOpenInstructions = new List<LockOpenInstruction>();

			if (!LockOpenInstructionsInitialise(locksToOpen, anonymous))
				return lockOpenInstructions;

			foreach (var appLockModel in locksToOpen)
			{
				switch (appLockModel.DynamicState)
				{
					case DynamicLockerState.RandomCodeIssued:
						// Only reopening locks containing a collection is supported.
						var operation = _dynamicOpenOperationService.GetEngineerCollectionReopenOperation(appLockModel.Id, anonymous: true);

						// A lock with no reopen operation is skipped without logging.
						if (operation == null) continue;

						_logger.LogDebug(
							$"{methodId} - Adding collection reopen lock open instruction for lock {appLockModel.Id} and Anonymous user");
						lockOpenInstructions.Add(new LockOpenInstruction
						{
							Lock = appLockModel,
							Operation = operation
						});
						break;
					case DynamicLockerState.ContainsReturn:
						// Reopening locks containing a return is not supported.
						_logger.LogDebug(
							$"{methodId} - Reopening locks containing a return not supported for lock {appLockModel.Id} and Anonymous user");
						break;
				}
			}

			return lockOpenInstructions;

		}
        /// <summary>
        /// For each lock, a return reopen operation wins over a collection one, and a lock with
        /// neither gets no instruction. For a collection reopen, a cached key for that lock swaps
        /// the generic operation for a MasterKeyCollectionReopenOperation, unless the lock contains
        /// a return.
        /// </summary>
        public List<LockOpenInstruction> CreateReopenLockOpenInstructions(IList<IAppLockModel> locksToOpen)
        {
	        var methodId = $"{ClassName}.[CreateReopenLockOpenInstructions]";

	        var lockOpenInstructions = new List<LockOpenInstruction>();

	        if (!LockOpenInstructionsInitialise(locksToOpen, false))
		        return lockOpenInstructions;
			
			// Keys are read from the cache by the user's field person id. With no cached entry,
			// collectionKeyList stays null, the ?. lookup below yields null, and the generic
			// collection operation is used.
			var appLockerUserKeys = (_userInfo != null) ? _appLockerUserKeysEntityService.GetEntityFromCache(_userInfo.FieldPersonId.AsInt().Value) : null;
			List<AppLockerKey> collectionKeyList = null;
			if (appLockerUserKeys != null)
			{
				// Only entries of type MasterKey are kept. They are matched to a lock by LockId
				// below.
				collectionKeyList = appLockerUserKeys.AppLockerKeys.Where(x => x.KeyType == AppLockerKeyTypes.MasterKey).ToList();
			}

            foreach (var appLock in locksToOpen)
	        {

		        // Both operations are requested for every lock, although at most one is used.
		        var returnOperation = _dynamicOpenOperationService.GetEngineerReturnReopenOperation(appLock.Id);
		        var collectionOperation =
			        _dynamicOpenOperationService.GetEngineerCollectionReopenOperation(appLock.Id,
				        anonymous: false);
		        if (returnOperation != null)
		        {
			        _logger.LogDebug(
				        $"{methodId} - Adding return reopen lock instruction for lock {appLock.Id} and User Account Id [{_userInfo.UserAccountId()}]");
			        lockOpenInstructions.Add(new LockOpenInstruction
			        {
				        Lock = appLock,
				        Operation = returnOperation
			        });
		        }
		        else if (collectionOperation != null)
		        {
			        _logger.LogDebug(
				        $"{methodId} - Adding collection reopen lock open instruction for lock {appLock.Id} and User Account Id [{_userInfo.UserAccountId()}]");
					// If the user holds several keys for one lock, the first match is taken.
					var collectionKey = collectionKeyList?.FirstOrDefault(x => x.LockId == appLock.Id);
			        if (collectionKey != null && appLock.DynamicState != DynamicLockerState.ContainsReturn)
			        {
				        // The strict collector checks setting is read at build time and passed
				        // into the operation, together with the key value and the field person id.
				        var masterKeyOperation = new MasterKeyCollectionReopenOperation(collectionKey.KeyValue, _userInfo.FieldPersonId.AsInt().Value, _settingsService.GetBoolSetting(Setting.CollectionsStrictCollectorChecksEnabled));
						lockOpenInstructions.Add(new LockOpenInstruction
						{
							Lock = appLock,
							Operation = masterKeyOperation
						});
			        }
			        else
			        {
                        lockOpenInstructions.Add(new LockOpenInstruction
				        {
					        Lock = appLock,
					        Operation = collectionOperation
				        });
			        }
		        }
	        }

	        return lockOpenInstructions;
        }
#endregion
        /// <summary>
        /// Pairs each lock id with the intended field person for doors at which delivery items wait
        /// to be collected. Returns null when the locker info call returns null, or when the
        /// delivery service returns null.
        /// </summary>
        private async Task<LockFieldPerson[]> GetLockAndFieldPersonDataFromDelivery()
        {
            var fieldUserSiteDoorLockInfoData =
                await _lockerInfoService.GetLockerInfosAsync(_userInfo?.SiteId.AsInt(), _userInfo?.FieldPersonId.AsInt(),
                    AccessStrategy.Online, "UserToken");

            if (fieldUserSiteDoorLockInfoData == null)
                return null;

            var deliveryItemsToCollect = await _deliveryInfoService.GetAllDeliveryItemsToCollectAsync();

            // Joins on anonymous (DoorNumber, SiteId) keys, which compare member by member. The
            // cast to int? gives the delivery key the same shape as the locker info key. Example:
            // an item for door 4 at site 10 matches a locker info for door 4 at site 10 and yields
            // that info's LockId with the item's intended field person. Entries lacking a door
            // number, and items lacking a site, never match. Distinct drops repeats as
            // LockFieldPerson's equality defines them.
            return deliveryItemsToCollect?
                .Where(o => o.DoorNumber.HasValue && o.SiteId.HasValue)
                .Join(fieldUserSiteDoorLockInfoData.Where(o => o.DoorNumber.HasValue),
                    di =>
                    {
                        return new {DoorNumber = (int?) di.DoorNumber, SiteId = di.SiteId.Value};
                    },
                    fusdli => new {fusdli.DoorNumber, fusdli.SiteId}, (di, fusdli) => new LockFieldPerson(fusdli.LockId, di.IntendedFieldPersonId)).Distinct().ToArray();
        }
        
        /// <summary>
        /// Assigns _userInfo before checking the list, so even a call with no locks refreshes the
        /// shared field. Returns false for a null or empty list, or for a non-anonymous call with
        /// no user; callers then return their empty list.
        /// </summary>
        private bool LockOpenInstructionsInitialise(ICollection<IAppLockModel> locksToOpen, bool anonymous = false)
        {
	        var methodId = $"{ClassName}.[LockOpenInstructionsInitialise]";

            _userInfo = _applicationController.UserInfo;

            if (locksToOpen == null || locksToOpen.Count == 0)
                return false;

            if (!anonymous && _userInfo == null)
            {
                _logger.LogDebug(methodId + " - No user info found.");
                return false;
            }

			return true;
        }
    }
}
