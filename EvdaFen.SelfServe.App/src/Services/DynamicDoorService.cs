/*
 * Builds an ordered list of lock-open instructions for a set of scanned app lockers, then works
 * through that list one instruction per door open. A caller first invokes one of the Set…/…Reopen
 * methods. Each one resets the shared state through SetDoorsToOpenInitialise (user, attempt
 * counter, instruction list, and a new cancellation token source stored in the fast cache under a
 * fixed key), filters the locks by dynamic state and asks the instruction service for
 * instructions. OpenNextDoorAsync resumes from _operationsCount, paces and cancels attempts, and
 * hands each instruction to OpenDoor. OpenDoor attaches per-operation Opened handlers and a
 * one-shot Closed handler, runs the lock operation, maps failures to DoorOpenResult values and
 * writes door history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Config.Toggles;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.Core.Enums;
using Setting = EvdaFen.SelfServe.Core.Enums.Setting;


namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// The instance fields carry one transaction's state from a Set…/…Reopen call to the later
    /// OpenNextDoorAsync calls and the lock event handlers. A new Set…/…Reopen call replaces the
    /// previous transaction's locks, user and instructions.
    /// </summary>
    public class DynamicDoorService : IDynamicDoorService
    {
        private readonly IApplicationController _applicationController;
        private readonly ILogger _logger;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IDoorHistoryStore _historyStore;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IAppConfiguration _appConfiguration;
        private readonly ILockerInfoService _lockerInfoService;
        private readonly ILockScanner _lockScanner;
        private readonly ILockOpenInstructionService _lockOpenInstructionService;
        private readonly ISettingsService _settingsService;
        private readonly IReturnsToggles _returnsToggles;
        private readonly IMultiSizeDoorsToggles _msdToggles;
        private readonly IApplicationFastCache _applicationFastCache;
        private readonly IAppLockerKeyService _appLockerKeyService;
        private readonly ILockEventHandlerService _lockEventHandlerService;
        private readonly IErrorReportingService _errorReportingService;

        /// <summary>
        /// Locks kept after the state filter of the last set-up call. The Closed handler searches
        /// this field by lock id when the event fires, so it sees whichever list is current at that
        /// moment.
        /// </summary>
        private IList<IAppLockModel> _locksToOpen;
        /// <summary>
        /// Position in _lockOperations of the next instruction to try. It is set to zero at
        /// initialise and incremented before each attempt, so a later OpenNextDoorAsync call
        /// resumes after the last instruction it tried. For example, after a sign-in failure on the
        /// first of three instructions it is 1.
        /// </summary>
        private int _operationsCount;
        /// <summary>
        /// Instructions for the current transaction, in the order they are tried. If filtering
        /// leaves no locks, this stays the empty list made at initialise, so OpenNextDoorAsync
        /// reports NoMoreDoors.
        /// </summary>
        private List<LockOpenInstruction> _lockOperations;
        /// <summary>
        /// User captured at initialise. It is null in anonymous mode, which is why the analytics,
        /// history payload and most handlers read it with a null check.
        /// </summary>
        private UserInfo _userInfo;
        /// <summary>
        /// Start time of the previous OpenNextDoorAsync call, used to space out attempts. Its
        /// default value is DateTime.MinValue, so the first call does not wait.
        /// </summary>
        private DateTime _lastDoorOpenTime;

        /// <summary>
        /// Prefix used in every log message of this class.
        /// </summary>
        private static string ClassName => "[DynamicDoorService]";

        /// <summary>
        /// Keeps each dependency as given. No argument is null-checked, so a missing dependency
        /// shows up only when it is first used.
        /// </summary>
        public DynamicDoorService(
            IApplicationController applicationController,
            ILogger logger,
            IMessagingCenter messagingCenter,
            IDoorHistoryStore historyStore,
            IAnalyticsAdapter analyticsAdapter,
            IAppConfiguration appConfiguration,
            ILockerInfoService lockerInfoService,
            ILockScanner lockScanner,
            ILockOpenInstructionService lockOpenInstructionService,
            ISettingsService settingsService,
            IReturnsToggles returnsToggles,
            IMultiSizeDoorsToggles msdToggles,
            IApplicationFastCache applicationFastCache,
            IAppLockerKeyService appLockerKeyService,
            ILockEventHandlerService lockEventHandlerService,
            IErrorReportingService errorReportingService)
        {
            _applicationController = applicationController;
            _logger = logger;
            _messagingCenter = messagingCenter;
            _historyStore = historyStore;
            _analyticsAdapter = analyticsAdapter;
            _appConfiguration = appConfiguration;
            _lockerInfoService = lockerInfoService;
            _lockScanner = lockScanner;
            _lockOpenInstructionService = lockOpenInstructionService;
            _settingsService = settingsService;
            _returnsToggles = returnsToggles;
            _msdToggles = msdToggles;
            _applicationFastCache = applicationFastCache;
            _appLockerKeyService = appLockerKeyService;
            _lockEventHandlerService = lockEventHandlerService;
            _errorReportingService = errorReportingService;
        }

        /// <summary>
        /// Fires at the end of a DynamicDoorService transaction. Indicates that a user openning one or more APP Lockers has closed their
        /// last door. The signal to take is for immediate navigation back to the home screen
        /// </summary>
        public const string DoorServiceDoorClosedMessageName = "DoorClosed";

        /// <summary>
        /// Shared set-up for every Set…/…Reopen method. It returns false when scannedLocks is null,
        /// or when a non-anonymous call finds no user. In both cases it returns before the counter,
        /// instruction list and token are touched. On success it resets them for a new transaction.
        /// </summary>
        private bool SetDoorsToOpenInitialise(IList<IAppLockModel> scannedLocks, bool anonymous = false)
        {
            var methodId = $"{ClassName}.[SetDoorsToOpenInitialise]";
            _logger.LogDebug($"{methodId} Entered method");

            // A null list stops set-up. An empty list passes this check and is caught later by
            // each caller's filter.
            if (scannedLocks is null)
            {
                _logger.LogDebug($"{methodId} - No locks provided to open");
                return false;
            }

            if (!anonymous)
            {
                // In anonymous mode _userInfo is cleared, so a user from an earlier
                // transaction does not appear in analytics and history.
                _userInfo = _applicationController.UserInfo;

                // Without a user the non-anonymous flows cannot go on, because they later read the
                // field person id from _userInfo.
                if (_userInfo == null)
                {
                    _logger.LogDebug(methodId+" - No user info found.");
                    return false;
                }
            }
            else
            {
                _userInfo = null;
            }

            // Starts the transaction from the first instruction. The empty list stands in until a
            // caller assigns built instructions, so an early return by the caller still yields
            // NoMoreDoors.
            _operationsCount = 0;
            _lockOperations = new List<LockOpenInstruction>();

            // A new token source for each transaction. AddOrUpdate replaces any source stored
            // under the key, so a cancel from an earlier transaction does not carry over; the old
            // source is not cancelled here. When the cache dictionary is null, nothing is stored
            // and later opens run without a cancellation token.
            var cancellationTokenSource = new CancellationTokenSource();
            _applicationFastCache.CancellationTokenSources?.AddOrUpdate(
                "CancellationTokenSourceForLockerOpeningKey",
                cancellationTokenSource,
                (key, oldValue) => cancellationTokenSource);

            return true;
        }

        /// <summary>
        /// Engineer collection set-up. It needs a signed-in user, keeps only lockers holding a
        /// delivery, builds collection instructions, and then refreshes the keys for that field
        /// person.
        /// </summary>
        public async Task SetEngineerCollectionDoorsToOpenAsync(IList<IAppLockModel> scannedLocks)
        {
            var methodId = $"{ClassName}.[SetEngineerCollectionDoorsToOpenAsync]";
            _logger.LogDebug($"{methodId} - Setting engineer collection doors to open");
            if (!SetDoorsToOpenInitialise(scannedLocks))
            {
                return;
            }

            // Only lockers that currently hold a delivery can be collected from; every other
            // scanned lock is dropped.
            _locksToOpen = scannedLocks.Where(x => x.DynamicState == DynamicLockerState.ContainsDelivery).ToList();

            // With nothing to collect, the method returns before building instructions, so
            // _lockOperations stays empty.
            if (!_locksToOpen.Any())
            {
                _logger.LogDebug($"{methodId} - No doors that contain deliveries are provided to open");
                return;
            }

            _logger.LogDebug($"{methodId} - Setting doors to open for Engineer Collections");

            // When the setting is missing it defaults to true, so direct collection is allowed
            // unless the setting turns it off.
            var isDirect = _settingsService.GetBoolSetting(Setting.DirectCollectionModeAllowed, true);
            _lockOperations = await _lockOpenInstructionService.CreateCollectionLockOpenInstructionsAsync(_locksToOpen, isDirect);

            // Runs only after the instructions have been built. _userInfo is non-null here because
            // a non-anonymous initialise succeeds only when a user exists.
            await _appLockerKeyService.RefreshKeysForFieldPerson(_userInfo.FieldPersonId());
        }

        /// <summary>
        /// Collection-code set-up. It may run anonymously and keeps only lockers holding a
        /// delivery. The company and collection codes are passed through to build instructions, and
        /// the whole method runs synchronously.
        /// </summary>
        public void SetCollectionCodeDoorsToOpenAsync(IList<IAppLockModel> scannedLocks, string companyCode, string collectionCode, bool anonymous) 
        {
            var methodId = $"{ClassName}.[SetCollectionCodeDoorsToOpenAsync]";
            _logger.LogDebug($"{methodId} - Setting Collection Doors to open");

            if (!SetDoorsToOpenInitialise(scannedLocks, anonymous))
            {
                return;
            }

            // Same delivery filter as the engineer collection path.
            _locksToOpen = scannedLocks.Where(x => x.DynamicState == DynamicLockerState.ContainsDelivery).ToList();

            if (!_locksToOpen.Any())
            {
                _logger.LogDebug($"{methodId} - No doors that contain deliveries are provided to open");
                return;
            }

            _logger.LogDebug($"{methodId} - Setting doors to open for Collection Codes");

            // The instruction service returns the list directly, so nothing is awaited here.
            _lockOperations = _lockOpenInstructionService.CreateCollectionCodeLockOpenInstructionsAsync(_locksToOpen, companyCode, collectionCode);
        }

        /// <summary>
        /// Engineer return set-up. It keeps only lockers available for dynamic use, builds return
        /// instructions, and stores them sorted by key priority.
        /// </summary>
        public async Task SetEngineerReturnDoorsToOpenAsync(IList<IAppLockModel> scannedLocks)
        {
            var methodId = $"{ClassName}.[SetEngineerReturnDoorsToOpenAsync]";
            _logger.LogDebug($"{methodId} - Setting engineer return doors to open");
            if (!SetDoorsToOpenInitialise(scannedLocks))
            {
                return;
            }

            _locksToOpen = scannedLocks.Where(x => x.DynamicState == DynamicLockerState.AvailableForDynamic).ToList();

            if (!_locksToOpen.Any())
            {
                _logger.LogDebug($"{methodId} - No doors that are available for dynamic are provided to open");
                return;
            }

            _logger.LogDebug($"{methodId} - Setting doors to open for Engineer Returns");
            // Multi-size door configuration is requested when either the returns toggle or the
            // multi-size-doors toggle is on.
            var isMsdReturnConfigAvailable = _returnsToggles.ReturnsEnhancementsOn || _msdToggles.MultiSizeDoorsEnhancementsOn;

            // The ids come from every scanned lock, including those the state filter dropped,
            // while only the filtered locks become instructions.
            var lockerIds = scannedLocks.Select(x => x.Id).ToList();
            List<LockOpenInstruction> unsortedLockOperations = await _lockOpenInstructionService.CreateReturnLockOpenInstructionsAsync(_locksToOpen, isMsdReturnConfigAvailable, lockerIds);

            // The sort writes _lockOperations itself, so no assignment is needed here.
            SortLockOperationsForReturns(unsortedLockOperations);
        }

        /// <summary>
        /// Stores the instructions ordered by key-type priority: field-company free-door key before
        /// carrier free-door key. Every instruction must carry one of these two key types, because
        /// the dictionary indexer throws KeyNotFoundException for any other type.
        /// </summary>
        private void SortLockOperationsForReturns(IEnumerable<LockOpenInstruction> unsortedLockOperations)
        {
            // The lower the number, the higher the key will be prioritised
            var freeDoorKeyOrder = new Dictionary<AppLockerKeyTypes, int>
            {
                {AppLockerKeyTypes.FieldCompanyFreeDoorKey, 1},
                {AppLockerKeyTypes.CarrierFreeDoorKey, 2},
            };

            // When the setting is missing it defaults to false, which selects the
            // key-priority-only ordering.
            var isDescendingForMsdRoute = _settingsService.GetBoolSetting(Setting.ReturnSmallestDoorIfAvailableAndHasToken, false);

            if (isDescendingForMsdRoute) // MSD behaviour slightly different, always try the smallest door key for the door size requirement. 
            {
                // Example: (Carrier, size 1), (FieldCompany, size 3), (FieldCompany, size 2)
                // becomes FieldCompany 2, FieldCompany 3, Carrier 1. DoorSize is sorted ascending
                // within each key type.
                _lockOperations = unsortedLockOperations
                    .OrderBy(lockOperation => freeDoorKeyOrder[lockOperation.KeyType])
                    .ThenBy(lockOperation => lockOperation.Lock.DoorSize)
                    .ToList();
            }
            else // Not MSD - That's the old behaviour (or just free-door keys)
            {
                // LINQ OrderBy is stable, so instructions with the same key type keep the order
                // the instruction service produced.
                _lockOperations = unsortedLockOperations
                    .OrderBy(lockOperation => freeDoorKeyOrder[lockOperation.KeyType])
                    .ToList();
            }
        }

        /// <summary>
        /// Collection-code reopen set-up. It may run anonymously and keeps only lockers now
        /// available for dynamic use. The anonymous flag is passed to the instruction service.
        /// </summary>
        public void CollectionCodeSetDoorsToReopen(IList<IAppLockModel> scannedLocks, bool anonymous)
        {
            var methodId = ClassName + ".[CollectionCodeSetDoorsToReopen]";
            _logger.LogDebug($"{methodId} - Setting anonymous doors to reopen");
            
            if (!SetDoorsToOpenInitialise(scannedLocks, anonymous))
            {
                return;
            }

            // Only available lockers are kept, unlike SetDoorsToReopen, which also accepts
            // collected, delivery and return states.
            _locksToOpen = scannedLocks.Where(x => x.DynamicState == DynamicLockerState.AvailableForDynamic).ToList();

            if (!_locksToOpen.Any())
            {
                _logger.LogDebug(methodId+" - No locks provided to reopen");
                return;
            }

            _logger.LogDebug($"{methodId} - Setting doors to reopen");

            _lockOperations = _lockOpenInstructionService.CreateCollectionCodeReopenLockOpenInstructions(_locksToOpen, anonymous);
        }

        /// <summary>
        /// Reopen set-up for a signed-in user. It accepts a wider set of locker states than the
        /// other flows, and the instruction service builds the reopen instructions.
        /// </summary>
        public void SetDoorsToReopen(IList<IAppLockModel> scannedLocks)
        {
            var methodId = $"{ClassName}.[SetDoorsToReopen]";
            _logger.LogDebug($"{methodId} - Setting doors to reopen");

            if (!SetDoorsToOpenInitialise(scannedLocks))
            {
                return;
            }

            // Lockers holding a return are kept too: the reopen instructions try the return key
            // first for them.
            _locksToOpen = scannedLocks.Where(x => x.DynamicState == DynamicLockerState.AvailableForDynamic || x.DynamicState == DynamicLockerState.Collected ||
                                                  x.DynamicState == DynamicLockerState.ContainsDelivery || x.DynamicState == DynamicLockerState.ContainsReturn).ToList();

            // No lock in any of the four accepted states leaves the instruction list empty.
            if (!_locksToOpen.Any())
            {
                _logger.LogDebug($"{methodId} - No locks provided to reopen");
                return;
            }

            _logger.LogDebug($"{methodId} - Setting doors to reopen");

            _lockOperations = _lockOpenInstructionService.CreateReopenLockOpenInstructions(_locksToOpen);
        }

        /// <summary>
        /// Cancels the token source stored by the most recent initialise. OpenNextDoorAsync checks
        /// it around each availability check, and the engineer return rescan receives it.
        /// Lock.Execute gets no token, so an open already under way is not stopped by this call.
        /// </summary>
        public void CancelOpening()
        {
            TryCancel("CancellationTokenSourceForLockerOpeningKey");
        }
        
        /// <summary>
        /// Looks up the token source stored under the key and cancels it if found. A missing key is
        /// logged as an error.
        /// </summary>
        private void TryCancel(string key)
        {
            var methodId = ClassName + ".[TryCancel]";
            _logger.LogDebug(methodId + " Key " + key);
            CancellationTokenSource cts = null;

            // With a null cache, the null-conditional comparison gives null rather than false, so
            // no error is logged. cts stays null and the Cancel call below does nothing.
            if (_applicationFastCache.CancellationTokenSources?.TryGetValue(key, out cts) == false)
            {
                _logger.LogError(methodId+" cannot find "+key+" cancellation token in cache");
                return;
            }

            cts?.Cancel();
        }

        /// <summary>
        /// Tries the remaining instructions in order until one gives a result other than sign-in
        /// failure, and returns that result. NoMoreDoors means the list is exhausted. With
        /// returnSignInFailure set, the first sign-in failure is returned at once, and a later call
        /// continues with the next instruction.
        /// </summary>
        public async Task<SiteDoorLockOpenResult> OpenNextDoorAsync(bool returnSignInFailure = false)
        {
            var methodId = $"{ClassName}.[OpenNextDoorAsync]";
            _logger.LogDebug($"{methodId} - Trying to open next door");

            // Spaces out calls in 500 ms steps. Example: with a 1200 ms delay and a previous start
            // 300 ms ago, it waits twice (800 ms, then 1300 ms elapsed) and then proceeds. A delay
            // of zero or less never waits.
            while ((DateTime.UtcNow - _lastDoorOpenTime).TotalMilliseconds < _appConfiguration.LockOpeningDelayInMilliseconds) 
            {
                _logger.LogDebug($"{methodId} - Sleeping for 500 to allow bluetooth to stabilise");
                await Task.Delay(500);
            }

            // Recorded on entry, before any door is tried, so the next call's wait is measured
            // from the start of this call and not its end.
            _lastDoorOpenTime = DateTime.UtcNow;

            // Covers a failed or skipped set-up, where the list is null or empty.
            if (_lockOperations == null || _lockOperations.Count <= 0)
            {
                _logger.LogDebug(methodId + " - no lockOperations so no more doors");

                return new SiteDoorLockOpenResult(
                    null,
                    string.Empty,
                    DoorOpenResult.NoMoreDoors);
            }

            List<LockOpenInstruction> operationsToTry = null;

            try
            {
                // Takes the instructions from the counter to the end. Example: 3 instructions with
                // a counter of 1 gives GetRange(1, 2). A counter equal to Count gives an empty
                // list; a counter beyond Count makes the count negative, which throws and is
                // handled by the catch below.
                operationsToTry = _lockOperations.GetRange(_operationsCount, _lockOperations.Count - _operationsCount);
                _logger.LogDebug($"{methodId} - [{operationsToTry.Count}] operations left to try");
            }
            catch
            {
                // The failure is only logged; operationsToTry stays null, and the next check turns
                // that into NoMoreDoors.
                _logger.LogError($"{methodId} - Unable to generate list of operations to try using list of [{_lockOperations.Count}] lock operations and an operation counter [{_operationsCount}]");
            }
            
            if (operationsToTry == null || operationsToTry.Count == 0)
            {
                _logger.LogDebug(methodId + " - no more operations left to try so no more doors");

                return new SiteDoorLockOpenResult(
                    null,
                    string.Empty,
                    DoorOpenResult.NoMoreDoors);
            }

            CancellationTokenSource doorOpenCancellation = null;

            // Reads the token source stored at initialise. A null cache or a missing key leaves
            // doorOpenCancellation null, so the cancellation checks in the loop never fire.
            if (_applicationFastCache.CancellationTokenSources?.TryGetValue("CancellationTokenSourceForLockerOpeningKey", out doorOpenCancellation) == false)
            {
                _logger.LogError(methodId + " cannot find open cancellation token in cache");
            }

            foreach (var operationToTry in operationsToTry)
            {
                // The pause also comes before the first attempt, so every call costs at least 500
                // ms on top of any pacing wait.
                await Task.Delay(TimeSpan.FromMilliseconds(500));  // Happens on both Android and iOS, to ensure single locker IoT UI states update correctly etc. 

                var operationTypeName = operationToTry.Operation.GetType().Name;

                // Checked before the counter moves, so a cancel here leaves this instruction to be
                // tried first on a later call.
                if (doorOpenCancellation?.IsCancellationRequested == true)
                {
                    _logger.LogDebug($"{methodId} - Door opening cancelled");
                    return new SiteDoorLockOpenResult(
                        null,
                        string.Empty,
                        DoorOpenResult.Cancelled);
                }

                // Incremented before the attempt, so the instruction counts as used whatever its
                // result and is not retried on the next call.
                _operationsCount++;

                _logger.LogDebug($"{methodId} - Trying to open door with operation: {operationTypeName} [{_operationsCount} of {operationsToTry.Count}]");

                // The default result when the availability check fails, so an unavailable door
                // ends the loop as NoLongerAvailableForOperation without opening anything.
                var openDoorResult = new SiteDoorLockOpenResult(DoorOpenResult.NoLongerAvailableForOperation);

                var doorAvailable = await DoorAvailableToOpen(operationToTry);

                // Checked again because the availability check can include a lock scan, and a
                // cancel may arrive during it.
                if (doorOpenCancellation?.IsCancellationRequested == true)
                {
                    _logger.LogDebug($"{methodId} - Door opening cancelled");
                    return new SiteDoorLockOpenResult(
                        null,
                        string.Empty,
                        DoorOpenResult.Cancelled);
                }

                if (doorAvailable)
                {
                    openDoorResult = await OpenDoor(operationToTry);
                }
                
                // Only SignInFailed (without returnSignInFailure) and unlisted values continue to
                // the next instruction. Every other listed result ends the call, and the failure
                // results are reported to analytics with the lock, state, firmware and field
                // person.
                switch (openDoorResult.DoorOpenResult)
                {
                    // Error comes from OpenDoor's general exception path.
                    case DoorOpenResult.Error: // break out the loop on a fatal operation error      
                        _logger.LogDebug($"{methodId} - FATAL ERROR trying to open door with operation: {operationTypeName} [{_operationsCount} of {operationsToTry.Count}]");

                        _analyticsAdapter.TrackDynamicAppLockerOpenError(operationToTry.Lock.Id, 
                            operationToTry.Lock.DynamicState, 
                            operationToTry.Lock.FirmwareVersionSemver, 
                            _userInfo?.FieldPersonId());
                        
                        return openDoorResult;
                    
                    case DoorOpenResult.Success: // break out of the loop and return once door opens
                        _logger.LogDebug($"{methodId} - Successfully opened door with operation: {operationTypeName} [{_operationsCount} of {operationsToTry.Count}]");
                        return openDoorResult;
                    
                    case DoorOpenResult.SignInFailed: // try next door key if sign in failed
                        _logger.LogDebug($"{methodId} - Door sign in failed with operation: {operationTypeName} [{_operationsCount} of {operationsToTry.Count}] - trying next operation");

                        _analyticsAdapter.TrackDynamicAppLockerOpenResultSignInFailed(operationToTry.Lock.Id, 
                            operationToTry.Lock.DynamicState, 
                            operationToTry.Lock.FirmwareVersionSemver, 
                            _userInfo?.FieldPersonId());

                        // The primary result NoMoreDoors carries SignInFailed as a second value.
                        // Because the counter was already advanced, the next call starts with the
                        // following key.
                        if (returnSignInFailure)
                        {
                            return new SiteDoorLockOpenResult(null, string.Empty, DoorOpenResult.NoMoreDoors, DoorOpenResult.SignInFailed);
                        }
                        break;

                    // A connection failure on one instruction ends the call without trying other
                    // keys.
                    case DoorOpenResult.UnableToConnect: // break out the loop on (first) unable to connect      
                        _logger.LogDebug($"{methodId} - Unable to connect to lock with operation: {operationTypeName} [{_operationsCount} of {operationsToTry.Count}]");

                        _analyticsAdapter.TrackDynamicAppLockerOpenResultUnableToConnect(operationToTry.Lock.Id, 
                            operationToTry.Lock.DynamicState, 
                            operationToTry.Lock.FirmwareVersionSemver, 
                            _userInfo?.FieldPersonId());
                        
                        return openDoorResult;

                    // FatalError comes from a lock operation failure whose message matched neither
                    // sign-in nor connect; it is tracked the same way as Error.
                    case DoorOpenResult.FatalError: // break out the loop on a general operation failure      
                        _logger.LogDebug($"{methodId} - Error trying to open lock with operation: {operationTypeName} [{_operationsCount} of {operationsToTry.Count}]");

                        _analyticsAdapter.TrackDynamicAppLockerOpenError(operationToTry.Lock.Id, 
                            operationToTry.Lock.DynamicState, 
                            operationToTry.Lock.FirmwareVersionSemver, 
                            _userInfo?.FieldPersonId());
                        return openDoorResult;

                    // Reached only when the engineer return rescan reports the door as no longer
                    // available.
                    case DoorOpenResult.NoLongerAvailableForOperation: // break out the loop when the door is no longer available      
                        _logger.LogDebug($"{methodId} - Lock no longer available with operation: {operationTypeName} [{_operationsCount} of {operationsToTry.Count}]");

                        _analyticsAdapter.TrackDynamicAppLockerNoLongerAvailable(operationToTry.Lock.Id, 
                            operationToTry.Lock.DynamicState, 
                            operationToTry.Lock.FirmwareVersionSemver,
                            _userInfo?.FieldPersonId());
                        
                        return openDoorResult;
                    default:
                        break;
                }
            }
            
            // Reached when every remaining instruction failed sign-in, or ended with an unlisted
            // result.
            _logger.LogDebug(methodId + " - tried all operations - no more operations left to try so no more doors");

            return new SiteDoorLockOpenResult(
                null,
                string.Empty,
                DoorOpenResult.NoMoreDoors);
        }

        /// <summary>
        /// Passes the state change straight to the lock event handler service.
        /// </summary>
        public void UpdateLockerState(int lockId,
                                            DynamicLockerState lockerState)
        {
            _lockEventHandlerService.RecordLockerStateChange(lockId, lockerState);
        }

        /// <summary>
        /// Needed for some operations like engineer return to check the 'state' before write
        /// </summary>
        private async Task<bool> DoorAvailableToOpen(LockOpenInstruction lockOpenInstruction)
        {
            // Only engineer returns rescan the lock before writing; all other operations are
            // treated as available without a scan.
            if (lockOpenInstruction.Operation is EngineerReturnOperation)
            {
                // GetOrAdd stores a new source when the key is missing, and that new source is
                // then the one CancelOpening finds. With a null cache, the scan receives null.
                var doorOpenCancellation = _applicationFastCache.CancellationTokenSources?.GetOrAdd("CancellationTokenSourceForLockerOpeningKey", new CancellationTokenSource());

                var scanResult = await _lockScanner.ScanLock(lockOpenInstruction.Lock.Id, doorOpenCancellation);

                // A null scan result counts as unavailable, which leads to
                // NoLongerAvailableForOperation in OpenNextDoorAsync.
                if (scanResult == null)
                {
                    return false;
                }
                
                // Re-scan to find state of possibly-offline app locks
                return scanResult.DynamicState == DynamicLockerState.AvailableForDynamic;
            }
            
            // Non-return operations go straight to OpenDoor.
            return true;
        }

        /// <summary>
        /// Runs one instruction against its lock. It attaches an Opened handler chosen by operation
        /// type and a one-shot Closed handler, then executes the operation. On success it looks up
        /// the door number; on failure it detaches the Opened handler and maps the exception to a
        /// result. Door history is written in every case.
        /// </summary>
        private async Task<SiteDoorLockOpenResult> OpenDoor(LockOpenInstruction lockOpenInstruction)
        {
            var methodId = $"{ClassName}.[OpenDoor]";
            // Attempt details shared by the analytics event and error reporting. An anonymous
            // transaction is recorded as "Anonymous" instead of a field person id.
            var openAttemptPayload = new Dictionary<string, string>
            {
                {"LockId", lockOpenInstruction.Lock.Id.ToString()},
                {"State", lockOpenInstruction.Lock.DynamicState.ToString()},
                {"Operation", lockOpenInstruction.Operation.GetType().Name},
                {"FirmwareVersion", lockOpenInstruction.Lock.FirmwareVersion},
                {"FieldPersonId", _userInfo == null ? "Anonymous" : _userInfo.FieldPersonId().ToString() },
            };

            // The reopen types are tested first, and exactly one handler, or none, is attached.
            // The two catch blocks repeat the same type chain so that the same handler is removed
            // on failure.
            if (lockOpenInstruction.Operation is EngineerCollectionReopenOperation ||
                lockOpenInstruction.Operation is EngineerReturnReopenOperation ||
                lockOpenInstruction.Operation is MasterKeyCollectionReopenOperation)
            {
                // The reopen operation does not remove the lock since in certain circumstances, this operation could be performed
                // by an anonymous user that should not be allowed to open the locker - in other circumstances, the operation will be removed
                lockOpenInstruction.Lock.Opened += HandleLockReOpenedOperation;
            }
            else if (lockOpenInstruction.Operation is EngineerCollectionOperation)
            {
                // The engineer collection handler uses _userInfo without a null check.
                lockOpenInstruction.Lock.Opened += HandleLockOpenedForEngineerCollectionOperation;
            }
            else if (lockOpenInstruction.Operation is EngineerReturnOperation)
            {
                lockOpenInstruction.Lock.Opened += HandleLockOpenedForEngineerReturnOperation;
            }
            else if (lockOpenInstruction.Operation is CollectionCodeOperation)
            {
                lockOpenInstruction.Lock.Opened += HandleLockOpenedForCollectionCodeOperation;
            }

            // Declared as null first so the lambda can refer to itself and unsubscribe.
            EventHandler<AppLockClosedEventArgs> handler = null;
            handler = async (sender, args) =>
            {
                // Unsubscribes first, so each open attempt handles at most one close.
                lockOpenInstruction.Lock.Closed -= handler;

                // lock1 is null when the id is not in the current _locksToOpen. SingleOrDefault
                // would throw if the list held two locks with the same id.
                var lock1 = _locksToOpen.SingleOrDefault(x => x.Id == args.LockId);

                // A non-blank Reason marks a close that was assumed rather than reported, and it
                // goes to the assumed-closed handling.
                if (!string.IsNullOrWhiteSpace(args.Reason))
                {
                    _lockEventHandlerService.HandleDoorAssumedClosed(lockOpenInstruction, lock1, args, _userInfo?.FieldPersonId());
                }
                else
                {
                    _lockEventHandlerService.HandleDoorClosed(lockOpenInstruction, lock1, args, _userInfo?.FieldPersonId());
                }

                _logger.LogDebug($"{methodId} Sending DynamicDoorService (NO GUID YET) message to be handled...");
                // Sent after either close path, as the signal to leave the door flow.
                _messagingCenter.Send(this, DoorServiceDoorClosedMessageName);
            };

            try
            {
                // The attempt is tracked before anything can fail, so failed attempts are counted
                // too.
                _analyticsAdapter.TrackEvent("TrackDynamicAppLockerOpenAttempt", openAttemptPayload);
                // Subscribed before Execute so that a close reported while the operation is still
                // running is not missed.
                lockOpenInstruction.Lock.Closed += handler;
                await lockOpenInstruction.Lock.Execute(lockOpenInstruction.Operation);
                // Looked up only for the result. When no matching info is found, DoorNumber and
                // SiteExternalId are null in the success result.
                var lockerInfos = await _lockerInfoService.GetLockerInfosAsync(new[] {lockOpenInstruction.Lock.Id});
                var lockerInfo = lockerInfos?.FirstOrDefault(r => r.LockId == lockOpenInstruction.Lock.Id);
                // The key type goes back with the success result, so callers can tell which key
                // opened the door.
                return new SiteDoorLockOpenResult(lockerInfo?.DoorNumber, lockerInfo?.SiteExternalId, DoorOpenResult.Success, lockOpenInstruction.KeyType);
            }
            catch (AppLockOperationFailedException ex)
            {
                // Sent to error reporting only when the company filter in TrackError allows it.
                TrackError(ex, openAttemptPayload);

                if (lockOpenInstruction.Operation is EngineerCollectionReopenOperation ||
                    lockOpenInstruction.Operation is EngineerReturnReopenOperation ||
                    lockOpenInstruction.Operation is MasterKeyCollectionReopenOperation)
                {
                    lockOpenInstruction.Lock.Opened -= HandleLockReOpenedOperation;
                }
                else if (lockOpenInstruction.Operation is EngineerCollectionOperation)
                {
                    lockOpenInstruction.Lock.Opened -= HandleLockOpenedForEngineerCollectionOperation;
                }
                else if (lockOpenInstruction.Operation is EngineerReturnOperation)
                {
                    lockOpenInstruction.Lock.Opened -= HandleLockOpenedForEngineerReturnOperation;
                }
                else if (lockOpenInstruction.Operation is CollectionCodeOperation)
                {
                    lockOpenInstruction.Lock.Opened -= HandleLockOpenedForCollectionCodeOperation;
                }

                // Failures are classified by case-sensitive substring tests on the message.
                // Sign-in is checked before connection, so a message containing both counts as
                // SignInFailed.
                if (ex.Message.Contains("Sign in failed"))
                {
                    // For engineer collections, the delivery is marked SignInFailed both here and
                    // on a connection failure.
                    if (lockOpenInstruction.Operation is EngineerCollectionOperation)
                    {
                        _lockEventHandlerService.SetDeliveryCollectionState(lockOpenInstruction.Lock.Id, DeliveryCollectionState.SignInFailed);
                    }

                    return new SiteDoorLockOpenResult(null, string.Empty, DoorOpenResult.SignInFailed);
                }

                if (ex.Message.Contains("Unable to connect to lock"))
                {
                    if (lockOpenInstruction.Operation is EngineerCollectionOperation)
                    {
                        _lockEventHandlerService.SetDeliveryCollectionState(lockOpenInstruction.Lock.Id, DeliveryCollectionState.SignInFailed);
                    }

                    return new SiteDoorLockOpenResult(null, string.Empty, DoorOpenResult.UnableToConnect);
                }

                // Any other lock operation failure puts an engineer collection back to Available
                // and is reported as FatalError.
                if (lockOpenInstruction.Operation is EngineerCollectionOperation)
                {
                    _lockEventHandlerService.SetDeliveryCollectionState(lockOpenInstruction.Lock.Id, DeliveryCollectionState.Available);
                }

                return new SiteDoorLockOpenResult(null, string.Empty, DoorOpenResult.FatalError);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are reported and logged in full, and the result Error ends
                // OpenNextDoorAsync.
                TrackError(ex, openAttemptPayload);
                _logger.LogError(ex.ToString());

                if (lockOpenInstruction.Operation is EngineerCollectionReopenOperation ||
                    lockOpenInstruction.Operation is EngineerReturnReopenOperation ||
                    lockOpenInstruction.Operation is MasterKeyCollectionReopenOperation)
                {
                    lockOpenInstruction.Lock.Opened -= HandleLockReOpenedOperation;
                }
                else if (lockOpenInstruction.Operation is EngineerCollectionOperation)
                {
                    // Here an engineer collection is marked SignInFailed, whereas the unmatched
                    // case above puts it back to Available.
                    _lockEventHandlerService.SetDeliveryCollectionState(lockOpenInstruction.Lock.Id, DeliveryCollectionState.SignInFailed);
                    lockOpenInstruction.Lock.Opened -= HandleLockOpenedForEngineerCollectionOperation;
                }
                else if (lockOpenInstruction.Operation is EngineerReturnOperation)
                {
                    lockOpenInstruction.Lock.Opened -= HandleLockOpenedForEngineerReturnOperation;
                }
                else if (lockOpenInstruction.Operation is CollectionCodeOperation)
                {
                    lockOpenInstruction.Lock.Opened -= HandleLockOpenedForCollectionCodeOperation;
                }

                return new SiteDoorLockOpenResult(null, string.Empty, DoorOpenResult.Error);
            }
            finally
            {
                // Runs after the success path and after both catch paths, so each attempt of a
                // covered operation type gets a history entry whether it opened or not.
                WriteToDoorHistoryStore(lockOpenInstruction);
            }
        }
        
        /// <summary>
        /// Writes one entry for engineer collection, engineer return and collection-code
        /// operations, each stamped with UTC now and a fixed one-hour TimeSpan. Reopen operations
        /// and any other type write nothing.
        /// </summary>
        private void WriteToDoorHistoryStore(LockOpenInstruction lockOpenInstruction)
        {
            if (lockOpenInstruction.Operation is EngineerCollectionOperation collectionOperation) 
            {
                // Collection entries store the engineer key and the operation's own key type.
                _historyStore
                    .Store(new DoorHistory(DateTime.UtcNow, lockOpenInstruction.Lock.Id, DoorOpenMode.Collection, 
                        collectionOperation.EngineerKey, new TimeSpan(1, 0, 0), collectionOperation.KeyType));
            }
            else if (lockOpenInstruction.Operation is EngineerReturnOperation returnOperation)
            {
                // Return entries store the free-door key and the operation's own key type.
                _historyStore.Store(new DoorHistory(DateTime.UtcNow, lockOpenInstruction.Lock.Id, DoorOpenMode.Return, 
                    returnOperation.FreeDoorKey, new TimeSpan(1, 0, 0), returnOperation.KeyType));
            }
            else if (lockOpenInstruction.Operation is CollectionCodeOperation collectionCodeOperation)
            {
                // The key type is fixed to CollectionCodeKey rather than taken from the operation,
                // and the stored key is the operation's OtaKey.
                _historyStore.Store(new DoorHistory(DateTime.UtcNow, lockOpenInstruction.Lock.Id, DoorOpenMode.Collection, 
                    collectionCodeOperation.OtaKey, new TimeSpan(1, 0, 0), AppLockerKeyTypes.CollectionCodeKey));

            }
        }
        
        private void TrackError(Exception e, Dictionary<string, string> errorPayload)
        {
            // A missing setting gives an empty list, so every error is reported. Errors are sent only
            // when the current company's id is not in this list, and never when there is no company
            // configuration.
            var nonBugReportingCompanyIds = _settingsService.GetIntArraySetting(Setting.NonBugReportingCompanyIds, new int[] { });
            var companyId = _applicationController.FieldCompanyConfiguration?.FieldCompanyId;

            if (companyId.HasValue && !nonBugReportingCompanyIds.Contains(companyId.Value)) 
            {
                _errorReportingService.TrackError(e, errorPayload);
            }
        }

        /// <summary>
        /// One-shot handler for engineer returns. It detaches itself when the sender is an
        /// AppLockModel, then passes the lock id, opening time and field person to the event
        /// handler service.
        /// </summary>
        private void HandleLockOpenedForEngineerReturnOperation(object sender, AppLockOpenedEventArgs args)
        {
            var methodId = $"{ClassName}.[HandleLockOpenedForEngineerReturnOperation]";
            _logger.LogVerbose($"{methodId} - Handling lock opened event for engineer return - LockId [{args.LockId}]");

            if (sender is AppLockModel appLockModel)
            {
                // A sender of any other type keeps the handler attached.
                appLockModel.Opened -= HandleLockOpenedForEngineerReturnOperation;
            }

            _lockEventHandlerService.HandleEngineerReturnOperationAsync(args.LockId, args.TimeTakenInMilliseconds, _userInfo.FieldPersonId());
        }

        /// <summary>
        /// One-shot handler for engineer collections. It has the same detach-then-forward shape as
        /// the return handler.
        /// </summary>
        private void HandleLockOpenedForEngineerCollectionOperation(object sender, AppLockOpenedEventArgs args)
        {
            var methodId = $"{ClassName}.[HandleLockOpenedForEngineerCollectionOperation]";
            _logger.LogVerbose($"{methodId} - Handling lock opened event for engineer collection - LockId [{args.LockId}]");

            if (sender is AppLockModel appLockModel)
            {
                appLockModel.Opened -= HandleLockOpenedForEngineerCollectionOperation;
            }

            _lockEventHandlerService.HandleEngineerCollectionOperationAsync(args.LockId, args.TimeTakenInMilliseconds, _userInfo.FieldPersonId());
        }
        
        /// <summary>
        /// One-shot handler for collection-code opens. It reads the field person with a null check,
        /// because this flow may run anonymously.
        /// </summary>
        private void HandleLockOpenedForCollectionCodeOperation(object sender, AppLockOpenedEventArgs args)
        {
            var methodId = $"{ClassName}.[HandleLockOpenedForCollectionCodeOperation]";
            _logger.LogVerbose($"{methodId} - Handling lock opened event for collection code  - LockId [{args.LockId}]");

            if (sender is AppLockModel appLockModel)
            {
                appLockModel.Opened -= HandleLockOpenedForCollectionCodeOperation;
            }

            _lockEventHandlerService.HandleCollectionCodeOperationAsync(args.LockId, args.TimeTakenInMilliseconds, _userInfo?.FieldPersonId());
        }

        /// <summary>
        /// Shared by all three reopen operation types. It records reopen activity rather than
        /// collection or return handling, and it allows an anonymous user.
        /// </summary>
        private void HandleLockReOpenedOperation(object sender, AppLockOpenedEventArgs args)
        {
            var methodId = $"{ClassName}.[HandleLockReOpenedOperation]";
            _logger.LogVerbose($"{methodId} - Handling lock reopened event - LockId [{args.LockId}]");

            if (sender is AppLockModel appLockModel)
            {
                appLockModel.Opened -= HandleLockReOpenedOperation;
            }

            _lockEventHandlerService.RecordLockReOpeningActivity(args.LockId, args.TimeTakenInMilliseconds, _userInfo?.FieldPersonId());
        }
    }
}
