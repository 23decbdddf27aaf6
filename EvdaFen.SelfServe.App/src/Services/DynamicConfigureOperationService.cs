using System;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.SelfServe.App.Common.AppLockAccess;
using EvdaFen.SelfServe.App.Common.AppLockAccess.ConfigureOperations;
using EvdaFen.SelfServe.App.Common.Logging;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Undoes a return at a locker (the item did not go in), so the locker is available for
    /// dynamic use again. The locker was opened for the return with one of the user's free door
    /// keys, so each is tried in turn, in the order the returns use them, until the lock accepts
    /// one.
    /// </summary>
    public class DynamicConfigureOperationService : IDynamicConfigureOperationService
    {
        private readonly IDynamicOpenOperationService _dynamicOpenOperationService;
        private readonly ILogger _logger;

        private static string ClassName => "[DynamicConfigureOperationService]";

        public DynamicConfigureOperationService(IDynamicOpenOperationService dynamicOpenOperationService, ILogger logger)
        {
            _dynamicOpenOperationService = dynamicOpenOperationService;
            _logger = logger;
        }

        /// <summary>
        /// Throws the lock's last refusal when no key is accepted, or when the user has none.
        /// </summary>
        public async Task UpdateReturnLockerToAvailableForDynamicAsync(IAppLockModelWrapper appLockModelWrapper)
        {
            var methodId = $"{ClassName}.[UpdateReturnLockerToAvailableForDynamicAsync]";
            _logger.LogDebug($"{methodId} Making locker [{appLockModelWrapper.LockerId}] available for dynamic use");

            var returnOperations = await _dynamicOpenOperationService.GetEngineerReturnOpenOperationsAsync();
            Exception lastFailure = new InvalidOperationException("No free door key to configure the locker with");

            foreach (var returnOperation in returnOperations)
            {
                try
                {
                    await appLockModelWrapper.Execute(new EngineerUndoReturnOperation(returnOperation.FreeDoorKey, returnOperation.UserId, returnOperation.KeyType));
                    _logger.LogDebug($"{methodId} Locker [{appLockModelWrapper.LockerId}] is available for dynamic use");
                    return;
                }
                catch (AppLockOperationFailedException e)
                {
                    _logger.LogDebug($"{methodId} The lock refused a {returnOperation.KeyType}: {e.Message}");
                    lastFailure = e;
                }
            }

            throw lastFailure;
        }
    }
}
