/*
 * Holds the base locker scan: it logs entry and asks the lock controller to find nearby locks,
 * passing null as the lock-ID argument. Subclasses can override StartScanningAsync and share the
 * protected logger, lock controller and analytics adapter.
 */
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Core.Locks;

namespace EvdaFen.SelfServe.App.Workflows
{
    public class BaseLockerSearchManager : ILockerSearchManager
    {
        protected readonly ILogger _logger;

        protected readonly ILockController _lockController;

        protected readonly IAnalyticsAdapter _analyticsAdapter;

        /// <summary>
        /// This is a private instance field, so a subclass's own ClassName never changes the prefix
        /// logged by these methods.
        /// </summary>
        private readonly string ClassName = "[BaseLockerSearchManager]";

        public BaseLockerSearchManager(
            ILogger logger,
            ILockController lockController,
            IAnalyticsAdapter analyticsAdapter)
        {
            _logger = logger;
            _lockController = lockController;
            _analyticsAdapter = analyticsAdapter;
        }

        /// <summary>
        /// This is virtual so a subclass can swap the scan strategy, and this version always passes
        /// null to the controller.
        /// </summary>
        public virtual async Task StartScanningAsync()
        {
            var methodId = $"{ClassName}.[StartScanningAsync]";
            _logger.LogDebug(methodId);

            await ScanAsync();
        }

        private async Task ScanAsync()
        {
            var methodId = $"{ClassName}.[ScanAsync]";
            _logger.LogDebug(methodId);

            await _lockController.FindNearbyLocksAsync(null);
        }
    }
}
