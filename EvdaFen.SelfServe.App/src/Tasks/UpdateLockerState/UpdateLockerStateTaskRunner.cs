/*
 * Marks the cached dynamic returns lock as available again and reports the outcome through the
 * messaging center. Run compares the requested lock id with the lock held in the application fast
 * cache. Only on a match does it call the dynamic configure operation service. An
 * UpdateLockerStateCompletedResult is then built and sent on the main thread.
 */
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;

using EvdaFen.SelfServe.App.Common.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Services;

using EvdaFen.AppLockAccess;

namespace EvdaFen.SelfServe.App.Tasks.UpdateLockerState
{
    public class UpdateLockerStateTaskRunner : IUpdateLockerStateTaskRunner 
    {
        private readonly ILogger _logger;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IMainThreadService _mainThreadService;
        private readonly IDynamicConfigureOperationService _dynamicConfigureOperationService;
        private readonly IApplicationFastCache _applicationFastCache;
        private static string ClassName => "[UpdateLockerStateTaskRunner]";

        public UpdateLockerStateTaskRunner(ILogger logger,
                                           IMessagingCenter messagingCenter,
                                           IMainThreadService mainThreadService,
                                           IDynamicConfigureOperationService dynamicConfigureOperationService,
                                           IApplicationFastCache applicationFastCache)
        {
            _logger = logger;
            _messagingCenter = messagingCenter;
            _mainThreadService = mainThreadService;
            _dynamicConfigureOperationService = dynamicConfigureOperationService;
            _applicationFastCache = applicationFastCache;
        }

        /// <summary>
        /// The token is checked only once, before the cache lookup. An already cancelled token
        /// makes the awaited Task.Run throw OperationCanceledException, and no result message is
        /// sent.
        /// </summary>
        public async Task Run(CancellationToken token, int lockId)
        {
            var methodId = $"{ClassName}.[Run]";

            await Task.Run(async () =>
            {
                _logger.LogDebug("Synchronising Locker State");
                 
                // Check cancellation before start
                token.ThrowIfCancellationRequested();

                // Only the single lock held in DynamicReturnsAppLockWrapperToOpen is considered.
                // Any other lock id is reported as not found.
                var wrapper = _applicationFastCache.DynamicReturnsAppLockWrapperToOpen;
                var appLockModel = wrapper.AppLockModel;

                // default to false so we need to prove that we have updated the state of the returns locker 
                var success = false;

                // For example, with lockId 7 and a cached Id of 7, the update runs and Success is
                // true. With a cached Id of 3, an error is logged, no update is attempted and
                // Success is false.
                if (appLockModel.Id == lockId)
                {
                    // Success is set before the update is awaited. If the update throws, the
                    // exception leaves the task and no message is sent at all.
                    success = true;
                    await UpdateLockerStateToAvailableForDynamic(appLockModel);
                }
                else
                {
                    _logger.LogError($"{methodId} lock id {lockId} not found in fast cache");
                }

                _mainThreadService.RunOnMainThread(() =>
                {
                    // The result is created inside the main-thread callback, so its Guid is the
                    // one logged and sent.
                    var result = new UpdateLockerStateCompletedResult { Success = success };

                    _logger.LogDebug($"{methodId} Sending UpdateLockerStateCompletedResult ({result.Guid}) message to be handled...");
                    _messagingCenter.Send(result, nameof(UpdateLockerStateCompletedResult));
                });
            }, token);
        }

        /// <summary>
        /// Wraps the model in a new AppLockModelWrapper because the service takes a wrapper rather
        /// than the bare model.
        /// </summary>
        private async Task UpdateLockerStateToAvailableForDynamic(IAppLockModel appLockModel)
        {
            var methodId = $"{ClassName}.[UpdateLockerStateToAvailableForDynamic]";

            _logger.LogDebug($"{methodId} - Updating dynamic locker state to available for dynamic");

            await _dynamicConfigureOperationService.UpdateReturnLockerToAvailableForDynamicAsync(new AppLockModelWrapper(appLockModel));
        }
    }
}
