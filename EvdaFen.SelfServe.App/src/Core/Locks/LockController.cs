/*
 * Runs the Bluetooth locker workflow for the signed-in user: it scans for nearby locks, opens
 * rented (non-dynamic) lockers with the user's cached keys, and passes dynamic-door work to the
 * dynamic door service. Results go out as messaging-center messages rather than return values. A
 * scan first checks Bluetooth, then subscribes for the completion message, then starts the scan.
 * When the scan completes, the processed lock set is stored in the application fast cache as
 * Locks, which later open and prepare calls read. Opening a rented lock caches its key in
 * _keyCache and attaches Opened/Closed handlers; those handlers use the key for activity and
 * analytics tracking, and the close handler removes it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.Core.AppLocker;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Features.LockerDoors.ActivityRecording;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Services;
using Xamarin.Forms;


namespace EvdaFen.SelfServe.App.Core.Locks;

/// <summary>
/// Handles all interactions with Bluetooth Locks
/// </summary>
public class LockController : ILockController
{
    private readonly IApplicationController    _controller;
    private readonly IApplicationFastCache     _applicationFastCache;
    private readonly ILogger                   _logger;
    private readonly IMessagingCenter          _messagingCenter;
    private readonly ILockProcessor            _lockProcessor;
    private readonly IAppLockerActivityService _activityService;
    private readonly IAnalyticsAdapter         _analyticsAdapter;
    private readonly IBleAvailabilityService   _bleAvailabilityService;
    private readonly IDynamicDoorService       _dynamicDoorService;
    private readonly IDynamicDeliveryLockValidator _dynamicDeliveryLockValidator;
    private readonly IBackgroundTaskStarter    _backgroundTaskStarter;

    private readonly IErrorReportingService _errorReportingService;

    private readonly IEntityService<AppLockerUserKeys> _appLockerUserKeysEntityService;

    /// <summary>
    /// Maps lock id to the key used for the most recent open attempt on that lock. An entry is
    /// added in OpenRentedLockAsync, read by both event handlers, and removed only when a close
    /// event arrives for a lock with a cached key.
    /// </summary>
    private IDictionary<long, AppLockerKey> _keyCache;

    public LockController(IApplicationController     controller,
                          IApplicationFastCache      applicationFastCache,
                          ILogger                    logger,
                          IMessagingCenter           messagingCenter,
                          ILockProcessor             lockProcessor,
                          IAppLockerActivityService  activityService,
                          IAnalyticsAdapter          analyticsAdapter,
                          IEntityService<AppLockerUserKeys> appLockerUserKeysEntityService,
                          IBleAvailabilityService    bleAvailabilityService,
                          IDynamicDoorService        dynamicDoorService,
                          IDynamicDeliveryLockValidator dynamicDeliveryLockValidator,
                          IBackgroundTaskStarter     backgroundTaskStarter,
                          IErrorReportingService     errorReportingService)
    {
        _controller                   = controller;
        _applicationFastCache         = applicationFastCache;
        _logger                       = logger;
        _messagingCenter              = messagingCenter;
        _lockProcessor                = lockProcessor;
        _activityService              = activityService;
        _appLockerUserKeysEntityService  = appLockerUserKeysEntityService;
        _analyticsAdapter             = analyticsAdapter;
        _bleAvailabilityService       = bleAvailabilityService;
        _dynamicDoorService           = dynamicDoorService;
        _dynamicDeliveryLockValidator = dynamicDeliveryLockValidator;
        _backgroundTaskStarter        = backgroundTaskStarter;
        _errorReportingService        = errorReportingService;
        _keyCache                     = new Dictionary<long, AppLockerKey>();
    }

    /// <summary>
    /// Stored in the application fast cache rather than in a field, so every read and write goes
    /// through that cache. It is set to null when a scan yields no locks, and GetRentedAppLock
    /// guards against that.
    /// </summary>
    public AppLocks Locks
    {
        get => _applicationFastCache.LockControllerAppLocks;
        private set => _applicationFastCache.LockControllerAppLocks = value;
    }

    /// <summary>
    /// Prefix for the method ids used in every log line of this class.
    /// </summary>
    private static string ClassName => "[LockController]";

    /// <summary>
    /// Performs a scan for the specified doors - the result is sent as a FindNearbyLocksComplete msg.
    /// </summary>
    public async Task FindNearbyLocksAsync(int[] targetLockIds = null)
    {
        var methodId = ClassName + ".[FindNearbyLocksAsync]";

        // When Bluetooth is unavailable the check has already sent an Unavailable
        // FindNearbyLocksComplete message, so the caller still gets a result.
        if (!await IsBluetoothAvailableForDoorScanning())
        {
            return;
        }

        // First subscribe to the message that will be coming when the scan has completed.
        _messagingCenter.Subscribe<LockScanCompletedResult>(this, "LockScanCompletedResult", msg =>
        {
            _logger.LogDebug(
                $"{methodId} Subscription for [{"LockScanCompletedResult"}] invoked for message id {msg.Guid}.");
            Task.Run(() => HandleFindNearbyLocksComplete(msg));
        });

        _logger.LogDebug($"{methodId} PerformLockScan");

        _backgroundTaskStarter.PerformLockScan(targetLockIds);
    }

    /// <summary>
    /// Opens the specified Rented Lock - if the key is not present in the Key Cache then this method will result in an OpenRentedLockResult msg being sent with the LockOpenResult of "NoKeyPresent".
    /// </summary>
    public async Task OpenRentedLockAsync(int lockId)
    {
        var methodId = ClassName + ".[OpenRentedLockAsync]";

        var result = new OpenRentedLockResult(lockId);

        // Each of the three checks below ends the call with a single OpenRentedLockResult message
        // carrying its own failure reason. Key lookup comes first, so a user with no key gets
        // NoKeyPresent even if the lock was never scanned.
        var key = GetCorrespondingAppLockerKey(lockId);
        if (key == null)
        {
            // No corresponding key for this lock
            result.Result = OpenRentedLockResult.LockOpenResult.NoKeyPresent;

            _logger.LogDebug(
                $"{methodId} Sending OpenRentedLockResult ({result.Guid}) message to be handled...");
            _messagingCenter.Send(result, "OpenRentedLockResult");
            return;
        }

        var rentedLock = GetRentedAppLock(lockId);
        if (rentedLock == null)
        {
            result.Result = OpenRentedLockResult.LockOpenResult.LockNotFound;

            _logger.LogDebug(
                $"{methodId} Sending OpenRentedLockResult ({result.Guid}) message to be handled...");
            _messagingCenter.Send(result, "OpenRentedLockResult");
            return;
        }

        // Only non-dynamic lockers are opened here; dynamic doors are opened through the dynamic
        // door service in OpenNextDoorAsync.
        if (rentedLock.DynamicState != DynamicLockerState.NotDynamic)
        {
            result.Result = OpenRentedLockResult.LockOpenResult.IncorrectLockType;

            _logger.LogDebug(
                $"{methodId} Sending OpenRentedLockResult ({result.Guid}) message to be handled...");
            _messagingCenter.Send(result, "OpenRentedLockResult");
            return;
        }

        // Any earlier attachment is removed first, so each lock holds the handlers once.
        rentedLock.Opened -= HandleRentedLockOpened;
        rentedLock.Opened += HandleRentedLockOpened;

        rentedLock.Closed -= HandleRentedLockClosed;
        rentedLock.Closed += HandleRentedLockClosed;

        // Any key left from an earlier attempt on this lock is replaced, so the event handlers see
        // the key used for this attempt. The key's LockId equals lockId because the lookup matched
        // on it.
        if (_keyCache.ContainsKey(key.LockId))
        {
            _keyCache.Remove(key.LockId);
        }

        _keyCache.Add(key.LockId, key);

        try
        {
            // Success only means Execute returned without throwing. Any exception becomes
            // OperationFailed. The physical open and close are reported separately by the
            // Opened/Closed events.
            await rentedLock.Execute(new NonDynamicOpenOperation(key.KeyValue));
            result.Result = OpenRentedLockResult.LockOpenResult.Success;
        }
        catch
        {
            result.Result = OpenRentedLockResult.LockOpenResult.OperationFailed;
        }

        _logger.LogDebug($"{methodId} Sending OpenRentedLockResult ({result.Guid}) message to be handled...");
        _messagingCenter.Send(result, "OpenRentedLockResult");
    }

    private async Task<bool> IsBluetoothAvailableForDoorScanning()
    {
        var methodId = ClassName + ".[IsBluetoothAvailableForDoorScanning]";

        // Test bluetooth
        var bleAvailable = await _bleAvailabilityService.CheckBleAvailability();
        if (!bleAvailable)
        {
            _logger.LogError(GetType().Name + " - Unable to scan for doors - bluetooth not available");

            var bluetoothUnavailableMessage =
                new FindNearbyLocksComplete(FindNearbyLocksComplete.FindLocksResult.Unavailable, Locks);

            _logger.LogDebug(
                $"{methodId} Sending FindNearbyLocksComplete ({bluetoothUnavailableMessage.Guid}) message to be handled...");
            // The same result goes out in two forms: once with the message as the sender, and once
            // with this controller as the sender and the message as the argument. Each form
            // reaches the subscribers registered for that signature.
            _messagingCenter.Send(bluetoothUnavailableMessage, "FindNearbyLocksComplete");
            _messagingCenter.Send(this, "FindNearbyLocksComplete", bluetoothUnavailableMessage);
        }

        return bleAvailable;
    }

    /// <summary>
    /// Handles the rented lock open success event
    /// </summary>
    private void HandleRentedLockOpened(object sender, AppLockOpenedEventArgs args)
    {
        var methodId = ClassName + ".[HandleRentedLockOpened]";

        _logger.LogVerbose($"{methodId} Entered method for lock id [{args.LockId}]");

        // If Locks was replaced and no longer holds the lock, there is nothing to detach here.
        var appLock = GetRentedAppLock(args.LockId);
        // Only Opened is detached here. Closed stays attached, and the cached key is kept so the
        // close handler can still use it.
        if (appLock != null)
        {
            appLock.Opened -= HandleRentedLockOpened;
        }

        AppLockerKey key = null;

        if (_keyCache.ContainsKey(args.LockId))
        {
            key = _keyCache[args.LockId];
        }

        // With no cached key, activity and analytics are skipped, but LockOpened is still sent
        // using the lock id from the event.
        if (key != null)
        {
            _activityService.HandleDoorOpening(key.LockId, _controller.UserInfo.FieldPersonId(), false);
            _analyticsAdapter.TrackAppLockerOpened(key.SiteId, key.DoorNumber, key.LockId, args.TimeTakenInMilliseconds);
        }

        // Falls back to the event's lock id when no key was cached.
        var message = new LockOpened(key?.LockId ?? args.LockId);

        _logger.LogDebug($"{methodId} Sending LockOpened ({message.Guid}) message to be handled...");
        _messagingCenter.Send(message, "LockOpened");
    }

    private void HandleRentedLockClosed(object sender, AppLockClosedEventArgs args)
    {
        var methodId = ClassName + ".[HandleRentedLockClosed]";

        // This runs from a lock event, so failures are logged and reported here instead of
        // reaching the code that raised the event.
        try
        {
            _logger.LogVerbose($"{methodId} Entered method for lock id [{args.LockId}]");

            var appLock = GetRentedAppLock(args.LockId);
            if (appLock != null)
            {
                appLock.Closed -= HandleRentedLockClosed;
            }
            else
            {
                _logger.LogDebug($"{methodId} appLockModel is null, will not remove LockClosed event handler");
            }

            AppLockerKey key = null;
            if (_keyCache.ContainsKey(args.LockId))
            {
                key = _keyCache[args.LockId];
            }

            // Removing the key ends the tracking for this open; a later close event for the same
            // lock then skips activity and analytics.
            if (key != null)
            {
                _keyCache.Remove(args.LockId);

                // An empty reason counts as a real close and is recorded as door-closing activity.
                // A reason means the close was assumed, so only the assumed-closed analytics event
                // is tracked.
                if (string.IsNullOrWhiteSpace(args.Reason))
                {
                    _activityService.HandleDoorClosing(key.LockId, _controller.UserInfo.FieldPersonId());
                    _analyticsAdapter.TrackAppLockerClosed(key.SiteId, key.DoorNumber);
                }
                else
                {
                    _analyticsAdapter.TrackAppLockerAssumedClosed(key.SiteId, key.DoorNumber, args.Reason);
                }
            }

            // Sent whether or not a key was cached, so listeners hear about every close this
            // handler receives.
            var message = new LockClosed((int)args.LockId);

            _logger.LogDebug($"{methodId} Sending LockClosed ({message.Guid}) message to be handled...");
            _messagingCenter.Send(message, "LockClosed");
        }
        catch (Exception e)
        {
            _logger.LogError($"{methodId} Exception caught {e}");
            _errorReportingService.TrackError(e);
        }
    }

    private async Task HandleFindNearbyLocksComplete(LockScanCompletedResult results)
    {
        // Unsubscribing comes first, so each scan's completion is handled once before its results
        // are processed.
        LockScanCompleted(results);

        await ProcessLockScanComplete(results);
    }

    private void LockScanCompleted(LockScanCompletedResult results)
    {
        var methodId = ClassName + ".[LockScanCompleted]";

        _logger.LogDebug($"{methodId} Unsubscribing from LockScanCompletedResult message");
        _messagingCenter.Unsubscribe<LockScanCompletedResult>(this, "LockScanCompletedResult");

        if (results == null)
        {
            Locks = null;
        }
    }

    private async Task ProcessLockScanComplete(LockScanCompletedResult results)
    {
        var methodId = ClassName + ".[ProcessLockScanComplete]";

        FindNearbyLocksComplete message;
        // A null ScannedLocks list is reported as a Timeout and clears Locks. An empty list still
        // goes through ProcessLocks and counts as a Success.
        if (results.ScannedLocks != null)
        {
            Locks = await _lockProcessor.ProcessLocks(results.ScannedLocks);
            // Delivery validation works on the raw scanned locks and runs after Locks has been
            // replaced with the processed set.
            await _dynamicDeliveryLockValidator.ValidateDeliveryInfoAsync(results.ScannedLocks);
            message = new FindNearbyLocksComplete(FindNearbyLocksComplete.FindLocksResult.Success, Locks);
        }
        else
        {
            Locks = null;
            message = new FindNearbyLocksComplete(FindNearbyLocksComplete.FindLocksResult.Timeout, Locks);
        }

        _logger.LogDebug($"{methodId} Sending FindNearbyLocksComplete ({message.Guid}) message to be handled...");
        _messagingCenter.Send(message, "FindNearbyLocksComplete");
        _messagingCenter.Send(this, "FindNearbyLocksComplete", message);
    }

    /// <summary>
    /// Sets the Dynamic doors to clear/empty/engineer collection state based on whether we want to collect items from DeliveryDynamic or CollectionDynamic lockers.
    /// </summary>
    public async Task PrepareToOpenDynamicDoorsForCollection()
    {
        // Passes the scan's ContainsDelivery flag so the door service can choose which collection
        // state to set on the dynamic doors.
        await _dynamicDoorService.SetEngineerCollectionDoorsToOpenAsync(Locks.ContainsDelivery);
    }
    
    public void PrepareToOpenDoorsWithCollectionCode(string companyCode, string collectionCode, bool anonymous)
    {
        _dynamicDoorService.SetCollectionCodeDoorsToOpenAsync(Locks.ContainsDelivery, companyCode, collectionCode, anonymous);
    }

    /// <summary>
    /// Sets the specified door to engineer return mode.
    /// </summary>
    public async Task PrepareToOpenDynamicDoorForReturn(int lockId)
    {
        // Looks up the door in all scanned locks, not only the dynamic ones. An id that is not
        // present does nothing.
        var door = Locks.All.FirstOrDefault(x => x.Id == lockId);
        if (door != null)
        {
            await _dynamicDoorService.SetEngineerReturnDoorsToOpenAsync(new[] { door });
        }
    }

    /// <summary>
    /// Sets the Dynamic doors to engineer return mode.
    /// </summary>
    public async Task PrepareToOpenDynamicDoorsForReturn()
    {
        // Unlike the single-door overload, this applies return mode to every lock the scan marked
        // as available for dynamic use.
        await _dynamicDoorService.SetEngineerReturnDoorsToOpenAsync(Locks.AvailableForDynamic);
    }

    /// <summary>
    /// Opens the next Dynamic door for either return or pick up.
    /// </summary>
    public async Task<SiteDoorLockOpenResult> OpenNextDoorAsync(bool returnSignInFailure = false)
    {
        // The door service holds the doors set up by the PrepareToOpen calls above, so one of
        // those is expected to run first.
        return await _dynamicDoorService.OpenNextDoorAsync(returnSignInFailure);
    }

    /// <summary>
    /// Cancels the opening sequence that is in progress.
    /// </summary>
    public void CancelOpening()
    {
        _dynamicDoorService.CancelOpening();
    }

    /// <summary>
    /// Returns the corresponding app locker key if the vendor has given one that matches
    /// the passed in lock id otherwise returns null.
    /// </summary>
    /// <param name="lockId">the id of the lock to check</param>
    /// <returns>the corresponding app locker key or null</returns>
    private AppLockerKey GetCorrespondingAppLockerKey(long lockId)
    {
        // Keys are cached per field person id. A user with no cache entry gets null, which the
        // caller reports as NoKeyPresent.
        var appLockerUserKeys = _appLockerUserKeysEntityService.GetEntityFromCache(_controller.UserInfo.FieldPersonId());
        if (appLockerUserKeys == null)
        {
            return null;
        }

        // SingleOrDefault returns null when no key matches and throws InvalidOperationException if
        // the user has two keys for the same lock.
        return appLockerUserKeys.AppLockerKeys.SingleOrDefault(x => x.LockId == lockId);
    }

    private AppLockModel GetRentedAppLock(long lockId)
    {
        if (Locks != null)
        {
            // Only locks in the RentedAccessible set count. A lock that is in range but not rented
            // by this user returns null, and so does any lookup while Locks is null.
            var scanResult = Locks.RentedAccessible.SingleOrDefault(x => x.AppLock.Id == lockId);

            return scanResult?.AppLock;
        }

        return null;
    }
}
