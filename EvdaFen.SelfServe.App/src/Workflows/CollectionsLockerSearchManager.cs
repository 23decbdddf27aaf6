/*
 * Scans for nearby locks during collection. When targeted scan is on, the scan narrows to lock IDs
 * matched from the user's deliveries. The override reads the flag captured at construction and
 * either builds a lock-ID list or scans with null. Locker infos and deliveries are requested
 * together, then joined on door number and site to get the IDs.
 */
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.Core.Enums;

namespace EvdaFen.SelfServe.App.Workflows
{
    public class CollectionsLockerSearchManager : BaseLockerSearchManager
    {
        /// <summary>
        /// This is separate from the base class's private ClassName, so base methods keep logging
        /// their own prefix.
        /// </summary>
        private static readonly string ClassName = "[CollectionsLockerSearchManager]";

        private readonly ILockerInfoService _lockerInfoService;
        private readonly IUserInfoService _userInfoService;
        private readonly IDeliveryInfoService _deliveryInfoService;

        /// <summary>
        /// Read once in the constructor with true as the default, so a later change to
        /// TargetedScanOn affects only new instances.
        /// </summary>
        private readonly bool _useTargetedScan;

        public CollectionsLockerSearchManager(
            ILogger logger,
            ILockController lockController,
            IAnalyticsAdapter analyticsAdapter,
            ILockerInfoService lockerInfoService,
            IUserInfoService userInfoService,
            IDeliveryInfoService deliveryInfoService,
            ISettingsService settingsService)
            : base(
                logger,
                lockController,
                analyticsAdapter)
        {
            _lockerInfoService = lockerInfoService;
            _userInfoService = userInfoService;
            _deliveryInfoService = deliveryInfoService;

            _useTargetedScan = settingsService.GetBoolSetting(Setting.TargetedScanOn, true);
        }

        public override async Task StartScanningAsync()
        {
            var methodId = $"{ClassName}.[StartScanningAsync]";

            _logger.LogDebug($"{methodId} {nameof(_useTargetedScan)} = {_useTargetedScan}");

            if (_useTargetedScan)
            {
                await ExpressScanAsync();
            }
            else
            {
                // This calls this class's private ScanAsync with no IDs, not the base one, so the
                // lock controller receives null.
                await ScanAsync();
            }
        }

        private async Task ExpressScanAsync()
        {
            var lockIds = await GetLockIdsForKnownDeliveries();

            await ScanAsync(lockIds);
        }

        private async Task ScanAsync(int[] lockIds = null)
        {
            // Both scan paths log first and then make exactly one FindNearbyLocksAsync call.
            LogLockIds(lockIds);

            await _lockController.FindNearbyLocksAsync(lockIds);
        }

        private async Task<int[]> GetLockIdsForKnownDeliveries()
        {
            // If no user info comes back, siteId and fieldUserId are both passed as null.
            var userInfo = await _userInfoService.GetUserInfo(false);

            // Both requests are started before either is awaited, so they run concurrently.
            var lockerInfoListTask = _lockerInfoService.GetLockerInfosAsync(
                siteId: userInfo?.SiteId.AsInt(),
                fieldUserId: userInfo?.FieldPersonId.AsInt());

            var deliveriesListTask = _deliveryInfoService.GetAllDeliveryItemsToCollectAsync();

            var lockerInfoList = await lockerInfoListTask;
            var deliveryItemsList = await deliveriesListTask;

            // A null delivery list returns null. A delivery needs both door and site, while a
            // locker needs only a door, and they match on equal door and site. The delivery door
            // is cast to int? so both anonymous key types agree. For example, a delivery at door
            // 3, site 10 and a locker at door 3, site 10 with LockId 7 give [7], and two such
            // deliveries still give [7] after Distinct.
            return deliveryItemsList?
                .Where(o => o.DoorNumber.HasValue && o.SiteId.HasValue)
                .Join(
                    lockerInfoList.Where(o => o.DoorNumber.HasValue),
                    di => new { DoorNumber = (int?)di.DoorNumber, SiteId = di.SiteId.Value },
                    li => new { li.DoorNumber, li.SiteId },
                    (di, li) => li.LockId)
                .Distinct()
                .ToArray();
        }

        private void LogLockIds(int[] lockIds)
        {
            var methodId = $"{ClassName}.[LogLockIds]";

            // An empty array is logged the same as null, but the controller still gets whichever
            // value was passed.
            if (lockIds == null || lockIds.Length == 0)
            {
                _logger.LogDebug(methodId + " lockIds = null");
            }
            else
            {
                _logger.LogDebug(methodId + " lockIds = " + string.Join(",", lockIds));
            }
        }
    }
}
