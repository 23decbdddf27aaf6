/*
 * Records what happens when a locker door is opened or closed, sending each event both to the
 * locker activity service and to the analytics adapter. The opening handlers first await an
 * opening record, which reads the door number from cached locker info. They then update the
 * locker's known state, and collections also mark the delivery collection as successful. The close
 * handlers choose between close and re-close by the type of operation on the open instruction. The
 * class keeps no mutable state; every effect goes through the injected services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Features.LockerDoors.ActivityRecording;
using EvdaFen.SelfServe.App.Features.LockerDoors.LockerStateRecording;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Enums;
using AppLogger = EvdaFen.SelfServe.App.Common.Logging.ILogger;

namespace EvdaFen.SelfServe.App.Services
{
    public class LockEventHandlerService : ILockEventHandlerService
    {
        /// <summary>
        /// Injected collaborators are assigned once in the constructor and only read afterwards.
        /// </summary>
        private readonly ILockerInfoService _lockerInfoService;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IAppLockerActivityService _appLockerActivityService;
        private readonly IDeliveryInfoService _deliveryInfoService;
        private readonly ILockerStateHandler _lockerStateHandler;
        private readonly AppLogger _logger;
        private static string ClassName => "[LockEventHandlerService]";

        public LockEventHandlerService
        (
            ILockerInfoService lockerInfoService,
            IAnalyticsAdapter analyticsAdapter,
            IAppLockerActivityService appLockerActivityService,
            IDeliveryInfoService deliveryInfoService,
            ILockerStateHandler lockerStateHandler,
            AppLogger logger
        )
        {
            _lockerInfoService = lockerInfoService;
            _analyticsAdapter = analyticsAdapter;
            _appLockerActivityService = appLockerActivityService;
            _deliveryInfoService = deliveryInfoService;
            _lockerStateHandler = lockerStateHandler;
            _logger = logger;
        }
        /// <summary>
        /// Recording is done in a fixed order: the opening record is awaited first, then the locker
        /// is marked Collected, then the delivery collection is set to Success. The opening is
        /// recorded as not job-based.
        /// </summary>
        public async Task HandleEngineerCollectionOperationAsync(long lockId, int timeTakenInMilliseconds, int fieldPersonId)
        {
            await RecordStandardLockOpeningActivity((int)lockId, timeTakenInMilliseconds, fieldPersonId);
            RecordLockerStateChange((int)lockId, DynamicLockerState.Collected);
            SetDeliveryCollectionState((int)lockId, DeliveryCollectionState.Success);
        }

        /// <summary>
        /// Same opening record as an engineer collection, but the locker is marked ContainsReturn
        /// and the delivery collection state is left unchanged.
        /// </summary>
        public async Task HandleEngineerReturnOperationAsync(long lockId, int timeTakenInMilliseconds, int fieldPersonId)
        {
            await RecordStandardLockOpeningActivity((int)lockId, timeTakenInMilliseconds, fieldPersonId);
            RecordLockerStateChange((int)lockId, DynamicLockerState.ContainsReturn);
        }

        /// <summary>
        /// A null fieldPersonId means no known person opened the door, which leads to an anonymous
        /// opening record; a value gives a job-based one.
        /// </summary>
        public async Task HandleCollectionCodeOperationAsync(long lockId, int timeTakenInMilliseconds, int? fieldPersonId)
        {
            await RecordCollectionCodeLockOpeningActivity((int)lockId, timeTakenInMilliseconds, fieldPersonId);
            RecordLockerStateChange((int)lockId, DynamicLockerState.Collected);
            SetDeliveryCollectionState((int)lockId, DeliveryCollectionState.Success);
        }

        /// <summary>
        /// The lock id recorded comes from args; appLock is only used for its Id in the log line.
        /// </summary>
        public void HandleDoorClosed(LockOpenInstruction lockOpenInstruction, IAppLockModel appLock, AppLockClosedEventArgs args, int? fieldPersonId)
        {
            var logTag = $"{ClassName}.[HandleDoorClosed]";
            // Any of the three reopen operation types means the door had already been opened and
            // closed once, so the event is recorded as a re-close.
            if (lockOpenInstruction.Operation is EngineerCollectionReopenOperation ||
                lockOpenInstruction.Operation is EngineerReturnReopenOperation ||
                lockOpenInstruction.Operation is MasterKeyCollectionReopenOperation)
            {
                _logger.LogVerbose($"{logTag} - door [{appLock.Id}] ReClosed - calling {nameof(this.RecordLockReClosingActivity)}");
                RecordLockReClosingActivity(args.LockId, fieldPersonId);
            }
            else
            {
                _logger.LogVerbose($"{logTag} - door [{appLock.Id}] Closed - calling {nameof(this.RecordLockClosingActivity)}");
                RecordLockClosingActivity(args.LockId, fieldPersonId);
            }

        }

        /// <summary>
        /// Unlike HandleDoorClosed, an assumed close only reaches analytics, together with
        /// args.Reason, and is never passed to the activity service.
        /// </summary>
        public void HandleDoorAssumedClosed(LockOpenInstruction lockOpenInstruction, IAppLockModel appLock, AppLockClosedEventArgs args, int? fieldPersonId)
        {
            var logTag = $"{ClassName}.[HandleDoorAssumedClosed]";

            if (lockOpenInstruction.Operation is EngineerCollectionReopenOperation ||
                lockOpenInstruction.Operation is EngineerReturnReopenOperation ||
                lockOpenInstruction.Operation is MasterKeyCollectionReopenOperation)
            {
                _logger.LogVerbose($"{logTag} - door [{appLock.Id}] assumed ReClosed");
                _analyticsAdapter.TrackDynamicAppLockerAssumedReClosed((int)args.LockId, args.Reason, fieldPersonId);
            }
            else
            {
                _logger.LogVerbose($"{logTag} - door [{appLock.Id}] assumed Closed");
                _analyticsAdapter.TrackDynamicAppLockerAssumedClosed((int)args.LockId, args.Reason, fieldPersonId);
            }
        }

        /// <summary>
        /// If the lock has no cached entry, or the entry has no door number, nothing is set and
        /// nothing is reported. The door number is narrowed to a byte for the call.
        /// </summary>
        public void SetDeliveryCollectionState(long lockId, DeliveryCollectionState state)
        {
            var lockerInfo = _lockerInfoService.GetCachedLockers(new List<int> { (int)lockId })?.FirstOrDefault();

            if (lockerInfo?.DoorNumber is not null)
            {
                // The delivery collection state is keyed by site and door, not by lock id.
                _deliveryInfoService.SetCollectionState(lockerInfo.SiteId, (byte)lockerInfo.DoorNumber, state);
            }
        }

        /// <summary>
        /// The locker state is keyed by site and door when the cached entry has a door number.
        /// Otherwise it falls back to the lock id overload, so the state is still recorded when no
        /// locker info is cached.
        /// </summary>
        public void RecordLockerStateChange(int lockId, DynamicLockerState dynamicState)
        {
            var lockerInfo = _lockerInfoService.GetCachedLockers(new List<int> { lockId })?.FirstOrDefault();

            if (lockerInfo?.DoorNumber is not null)
            {
                _lockerStateHandler.HandleLockerStateKnown(lockerInfo.SiteId, lockerInfo.DoorNumber.Value, dynamicState);
            }
            else
            {
                _lockerStateHandler.HandleLockerStateKnown(lockId, dynamicState);
            }
        }

        /// <summary>
        /// Unlike the opening path, no locker info lookup is made here, so analytics gets no door
        /// number. The activity service is called before analytics.
        /// </summary>
        public void RecordLockReOpeningActivity(long lockId, int timeTakenInMilliseconds, int? fieldPersonId)
        {
            _appLockerActivityService.HandleDoorReOpening((int)lockId, fieldPersonId);
            _analyticsAdapter.TrackDynamicAppLockerReOpened((int)lockId, fieldPersonId, timeTakenInMilliseconds);
        }

        /// <summary>
        /// Locker info is read with the Cached strategy. A missing result or an absent lock leaves
        /// doorNumber null; for example, lock 12 with nothing cached is still tracked as opened,
        /// with a null door. Analytics is sent before the activity entry.
        /// </summary>
        private async Task RecordLockOpeningActivity(long lockId, int timeTakenInMilliseconds, int? fieldPersonId, bool isJobBasedCollection)
        {
            var lockerInfos = await _lockerInfoService.GetLockerInfosAsync(new List<int> { (int)lockId }, AccessStrategy.Cached);
            var doorNumber = lockerInfos?.FirstOrDefault(r => r.LockId == lockId)?.DoorNumber;

            _analyticsAdapter.TrackDynamicAppLockerOpened((int)lockId, doorNumber, fieldPersonId, timeTakenInMilliseconds);
            _appLockerActivityService.HandleDoorOpening((int)lockId, fieldPersonId, isJobBasedCollection);
        }

        /// <summary>
        /// Same as RecordLockOpeningActivity, but with no person and with isJobBasedCollection
        /// fixed to false.
        /// </summary>
        private async Task RecordAnonymousLockOpeningActivity(long lockId, int timeTakenInMilliseconds)
        {
            var lockerInfos = await _lockerInfoService.GetLockerInfosAsync(new List<int> { (int)lockId }, AccessStrategy.Cached);
            var doorNumber = lockerInfos?.FirstOrDefault(r => r.LockId == lockId)?.DoorNumber;

            _analyticsAdapter.TrackDynamicAppLockerOpened((int)lockId, doorNumber, fieldPersonId: null, timeTakenInMilliseconds);
            _appLockerActivityService.HandleDoorOpening((int)lockId, fieldPersonId: null, isJobBasedCollection: false);
        }

        /// <summary>
        /// Engineer collections and returns pass false for isJobBasedCollection.
        /// </summary>
        private async Task RecordStandardLockOpeningActivity(long lockId, int timeTakenInMilliseconds, int? fieldPersonId)
        {
            await RecordLockOpeningActivity(lockId, timeTakenInMilliseconds, fieldPersonId, false);
        }

        /// <summary>
        /// The opening counts as job-based only when a person id is present; for example, 42 gives
        /// job-based and null gives anonymous.
        /// </summary>
        private async Task RecordCollectionCodeLockOpeningActivity(long lockId, int timeTakenInMilliseconds, int? fieldPersonId)
        {
            if (fieldPersonId.HasValue)
            {
                await RecordLockOpeningActivity(lockId, timeTakenInMilliseconds, fieldPersonId, true);
            }
            else
            {
                await RecordAnonymousLockOpeningActivity(lockId, timeTakenInMilliseconds);
            }
        }

        /// <summary>
        /// Plain close: analytics first, then the activity service.
        /// </summary>
        private void RecordLockClosingActivity(long lockId, int? fieldPersonId)
        {
            _analyticsAdapter.TrackDynamicAppLockerClosed((int)lockId, fieldPersonId);
            _appLockerActivityService.HandleDoorClosing((int)lockId, fieldPersonId);
        }

        /// <summary>
        /// Re-close, used after a reopen operation, with the same order as a plain close.
        /// </summary>
        private void RecordLockReClosingActivity(long lockId, int? fieldPersonId)
        {
            _analyticsAdapter.TrackDynamicAppLockerReClosed((int)lockId, fieldPersonId);
            _appLockerActivityService.HandleDoorReClosing((int)lockId, fieldPersonId);
        }
    }
}
