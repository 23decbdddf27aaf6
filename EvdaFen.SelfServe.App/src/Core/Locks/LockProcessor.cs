/*
 * Sorts scanned locks into the categories of an AppLocks result for the current user. ProcessLocks
 * loads the user info and locker keys when the user is signed in, then runs ProcessLock on each
 * lock in order. ProcessLock gets accessibility from ProcessRentedLock, which matches a key and
 * builds a rented door entry flagged by SetDefaultDoorFlag. The helpers share _userInfo, _keys and
 * the log list, which ProcessLocks resets on every call. Once all locks are processed, the log
 * list goes to analytics.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.Core.AppLocker;
using EvdaFen.SelfServe.App.Common.Locks;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OAuthUserInfo = EvdaFen.OAuth2.Core.UserInfo;
using LockConsts = EvdaFen.Konnect.Core.Lock.Locks.Consts;

namespace EvdaFen.SelfServe.App.Core.Locks
{
    public class LockProcessor : ILockProcessor
    {
        private readonly ILogger _logger;
        private readonly IUserInfoService _userInfoService;
        private readonly IEntityService<AppLockerUserKeys> _appLockerKeys;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IAuthenticationService _authenticationService;
        private List<AppLockLogData> _appLockLogDataList;
        private AppLockerUserKeys _keys;
        private OAuthUserInfo _userInfo;

        public LockProcessor(ILogger logger,
            IUserInfoService userInfoService,
            IEntityService<AppLockerUserKeys> appLockerKeys,
            IAnalyticsAdapter analyticsAdapter,
            IAuthenticationService authenticationService)
        {
            _logger = logger;
            _userInfoService = userInfoService;
            _appLockerKeys = appLockerKeys;
            _analyticsAdapter = analyticsAdapter;
            _authenticationService = authenticationService;
        }

        public async Task<AppLocks> ProcessLocks(IList<AppLockModel> scannedLocks)
        {
            _logger.LogDebug($"{GetType().Name} - ProcessLocks");
            if (scannedLocks == null)
            {
                throw new Exception("No scannedLocks");
            }

            // Reset so that user info and keys from an earlier call never carry over once the user
            // is signed out.
            _userInfo = null;
            _keys = null;
            // Signed out, both stay null, so every non-dynamic lock finds no key and lands in
            // RentedUnaccessible. SetDefaultDoorFlag is never reached in that case.
            if (await _authenticationService.IsUserAuthenticated())
            {
                _userInfo = await _userInfoService.GetUserInfo(false);
                if (_userInfo == null)
                {
                    throw new Exception("No UserInfo");
                }

                _keys = await _appLockerKeys.GetEntity(_userInfo.FieldPersonId(), true, "UserToken");
            }

            _appLockLogDataList = new List<AppLockLogData>();
            var appLocks = new AppLocks();

            foreach (var scannedLock in scannedLocks)
            {
                ProcessLock(scannedLock, appLocks);
            }

            _logger.LogDebug($"Final Summary: {appLocks.Summary()}");

            _analyticsAdapter.TrackLockProcessingComplete(_appLockLogDataList);
            return appLocks;
        }

        private void ProcessLock(AppLockModel lockModel, AppLocks appLocks)
        {
            appLocks.All.Add(lockModel);
            // The && short-circuits, so dynamic locks never reach ProcessRentedLock. They count as
            // inaccessible and join neither rented list.
            var accessible = lockModel.DynamicState == DynamicLockerState.NotDynamic && ProcessRentedLock(lockModel, appLocks);

            _appLockLogDataList.Add(new AppLockLogData(lockModel.Id, accessible, lockModel.FirmwareVersionSemver, lockModel.DynamicState, lockModel.State));

            // Locks that are not closed are filed by state alone and skip the dynamic categories
            // below. A state matching no case is kept only in All and any rented list.
            if (lockModel.State != AppLockState.Closed)
            {
                switch (lockModel.State)
                {
                    case AppLockState.Open:
                        appLocks.OpenLockers.Add(lockModel);
                        break;
                    case AppLockState.Opening:
                        appLocks.OpeningLockers.Add(lockModel);
                        break;
                    case AppLockState.Unknown:
                        appLocks.UnknownLockers.Add(lockModel);
                        break;
                }

                return;
            }

            // Only closed, inaccessible locks with firmware at least FIRMWARE_ELELOCK2 are sorted
            // by dynamic state. A NotDynamic lock without a key matches no case here.
            if (!accessible &&
                lockModel.FirmwareVersionSemver.Gte(LockConsts.FIRMWARE_ELELOCK2))
            {
                switch (lockModel.DynamicState)
                {
                    case DynamicLockerState.AvailableForDynamic:
                        appLocks.AvailableForDynamic.Add(lockModel);
                        break;
                    case DynamicLockerState.ContainsDelivery:
                        appLocks.ContainsDelivery.Add(lockModel);
                        break;
                    case DynamicLockerState.ContainsReturn:
                        appLocks.ContainsReturn.Add(lockModel);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true and adds a RentedAccessible entry when a key matches the lock id. Otherwise
        /// it adds the lock to RentedUnaccessible and returns false.
        /// </summary>
        private bool ProcessRentedLock(AppLockModel appLockModel, AppLocks appLocks)
        {
            var appLockerKey = GetCorrespondingAppLockerKey(appLockModel.Id);

            if (appLockerKey == null)
            {
                appLocks.RentedUnaccessible.Add(appLockModel);
                return false;
            }

            // Index and DoorNumber both take the key's door number. IsDefaultDoor is raised only
            // by SetDefaultDoorFlag.
            var newDoor = new RentedDoorScanResult
            {
                Index = appLockerKey.DoorNumber,
                IsDefaultDoor = false,
                AppLock = appLockModel,
                SiteExternalId = appLockerKey.SiteExternalId,
                DoorNumber = appLockerKey.DoorNumber
            };

            SetDefaultDoorFlag(appLockerKey, newDoor);

            appLocks.RentedAccessible.Add(newDoor);
            return true;
        }

        private void SetDefaultDoorFlag(AppLockerKey key, RentedDoorScanResult newDoor)
        {
            // A null or unparsable id leaves the parsed value at 0. Example: SiteId "12" and
            // DefaultSiteDoorId "3" flag only the key with SiteId 12 and DoorNumber 3. Other doors
            // at site 12 stay false.
            int.TryParse(_userInfo.SiteId, out int siteId);
            int.TryParse(_userInfo.DefaultSiteDoorId, out int defaultDoorId);

            if (key.SiteId == siteId && key.DoorNumber == defaultDoorId)
            {
                newDoor.IsDefaultDoor = true;
            }
        }

        private AppLockerKey GetCorrespondingAppLockerKey(long lockId)
        {
            // Returns null when no keys were loaded or none matches. SingleOrDefault throws if two
            // keys share a lock id, which ends the whole ProcessLocks call.
            return _keys?.AppLockerKeys.SingleOrDefault(x => x.LockId == lockId);
        }
    }
}
