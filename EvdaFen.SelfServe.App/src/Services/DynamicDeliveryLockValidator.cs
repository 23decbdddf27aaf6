using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Compares the lockers a scan found holding a delivery with the user's deliveries still to
    /// collect, door by door (site and door number of each lock, from the stored locker
    /// information). A delivery locker that no delivery item accounts for means the delivery
    /// information is out of date, so it is fetched again and compared once more.
    /// </summary>
    public class DynamicDeliveryLockValidator : IDynamicDeliveryLockValidator
    {
        private readonly IDeliveryInfoService _deliveryInfoService;
        private readonly ILockerInfoService _lockerInfoService;
        private readonly ILogger _logger;

        private static string ClassName => "[DynamicDeliveryLockValidator]";

        public DynamicDeliveryLockValidator(IDeliveryInfoService deliveryInfoService,
            ILockerInfoService lockerInfoService,
            ILogger logger)
        {
            _deliveryInfoService = deliveryInfoService;
            _lockerInfoService = lockerInfoService;
            _logger = logger;
        }

        /// <summary>
        /// True when every delivery locker found (whose door is known) has a delivery item to
        /// collect.
        /// </summary>
        public async Task<bool> ValidateDeliveryInfoAsync(IList<AppLockModel> scannedLocks)
        {
            var methodId = $"{ClassName}.[ValidateDeliveryInfoAsync]";

            var deliveryLockIds = scannedLocks?
                .Where(x => x.DynamicState == DynamicLockerState.ContainsDelivery)
                .Select(x => x.Id)
                .ToList();

            if (deliveryLockIds == null || !deliveryLockIds.Any())
            {
                _logger.LogDebug($"{methodId} No delivery lockers found - nothing to validate");
                return true;
            }

            var deliveryDoors = (_lockerInfoService.GetCachedLockers(deliveryLockIds) ?? Enumerable.Empty<Common.Data.LockerInfo>())
                .Where(x => x.DoorNumber.HasValue)
                .ToList();

            if (!deliveryDoors.Any() || await AllDoorsHaveDeliveries(deliveryDoors, false))
            {
                _logger.LogDebug($"{methodId} Delivery information matches the {deliveryDoors.Count} delivery doors found");
                return true;
            }

            _logger.LogDebug($"{methodId} Delivery information does not match the delivery doors found - refreshing it");
            var valid = await AllDoorsHaveDeliveries(deliveryDoors, true);
            _logger.LogDebug($"{methodId} After refreshing, delivery information matches: {valid}");

            return valid;
        }

        private async Task<bool> AllDoorsHaveDeliveries(IList<Common.Data.LockerInfo> deliveryDoors, bool refresh)
        {
            var items = await _deliveryInfoService.GetAllDeliveryItemsToCollectAsync(refresh) ?? new List<EvdaFen.SelfServe.Core.DeliveryItem>();

            return deliveryDoors.All(door => items.Any(item => item.SiteId == door.SiteId && item.DoorNumber == door.DoorNumber));
        }
    }
}
