using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using Xamarin.Forms.Internals;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.LockerStateRecording
{
    /// <summary>
    /// This class is made an interface which are passed as constructor parameters
    /// at all classes where locker state data are processed.
    /// Calls to HandleLockerStateKnown is made to store 'locker state' record in the store.
    /// </summary>
    public class LockerStateService : ILockerStateHandler
    {
        private readonly ILockerStateStore _lockerStateStore;
        private readonly ILogger _logger;
        private readonly ILockerStateCallBack[] _callBacks;

        public LockerStateService(ILockerStateStore lockerStateStore, ILogger logger, ILockerStateCallBack[] callBacks)
        {
            _lockerStateStore = lockerStateStore;
            _logger = logger;
            _callBacks = callBacks;
        }

        /// <summary>
        /// This method is use for store 'Locker State' record in the store.
        /// Once record is added to store, trigger a background task to process the data.
        /// Stored records gets deleted when it is uploaded to server.
        /// </summary>
        /// <param name="lockId">Id of the lock the state belongs to.</param>
        /// <param name="dynamicState">State of the locker.</param>
        public void HandleLockerStateKnown(int lockId, DynamicLockerState dynamicState)
        {
            // The record is saved before callbacks run, so a background upload triggered by a
            // callback can already see it.
            _logger.LogDebug($"{nameof(HandleLockerStateKnown)}");
            _lockerStateStore.SaveLockerState(lockId, dynamicState);
            // Every callback is invoked in array order on each save; an exception from one stops
            // the rest from running.
            _callBacks.ForEach(x => x.OnLockerStateKnown());
        }

        /// <summary>
        /// Overload for states identified by site and door number instead of a lock id; same
        /// save-then-notify order.
        /// </summary>
        public void HandleLockerStateKnown(int siteId, int doorNumber, DynamicLockerState dynamicState)
        {
            _logger.LogDebug($"{nameof(HandleLockerStateKnown)}");
            _lockerStateStore.SaveLockerState(siteId, doorNumber, dynamicState);
            _callBacks.ForEach(x => x.OnLockerStateKnown());
        }
    }
}
