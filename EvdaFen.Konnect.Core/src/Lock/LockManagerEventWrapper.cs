/*
 * Exposes the lock manager as .NET events. The constructor builds a LockManagerCallbacks that
 * points back at this object and hands it to a new LockManager, so notifications flow from the
 * callback to an Emit method to a public event. Scan, connect and operation commands go straight
 * to that manager. The wrapper also records every lock reported during a scan, in a list that
 * StartScan clears and the stop-scan event hands to subscribers. Create makes a separate wrapper
 * that reuses the logger, device and event manager.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Lock.Events;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock {

  /// <summary>
  /// Implements both the manager interface and the wrapper interface, so callers can issue commands
  /// and subscribe to results on one object.
  /// </summary>
  public class LockManagerEventWrapper: ILockManager, ILockManagerEventWrapper {
    private readonly LockManager lockManager;
    private readonly LockManagerCallbacks lockManagerCallbacks;
    private readonly ILog logger;
    private readonly IDevice device;
    private readonly IBleAdapter bleAdapter;
    private readonly EventManager eventManager;

    #region Events
    /// <summary>
    /// Each event is raised only by its internal Emit method, and with no subscribers the
    /// null-conditional invoke does nothing.
    /// </summary>
    public event ScanStartHandler OnStartScan;
    public event ScanStopHandler OnStopScan;
    public event LockFoundHandler OnLockFound;
    public event BleStateChangedHandler OnBleStateChanged;
    public event LockClosedHandler OnLockClosed;
    public event LockFilteredHandler OnLockFiltered;
    public event LockKeyFailedHandler OnLockKeyFailed;
    public event LockOpenHandler OnLockOpened;
    public event LockOperationHanler OnLockOperation;
    public event LockStatusHandler OnLockStatus;
    public event LockUpdatedHandler OnLockUpdated;
    public event LockLogsRetrievedHandler OnLockLogs;
    public event SecondaryLockStatusHandler OnSecondaryLockStatus;
    public event LockOutOfRangeHandler OnLockOutOfRange;

    public delegate void ScanStartHandler(object sender, EventArgs e);
    public delegate void ScanStopHandler(object sender, StopScanEventArgs e);
    public delegate void LockFoundHandler(object sender, LockFoundEventArgs e);
    public delegate void BleStateChangedHandler(object sender, BleStateChangeEventArgs e);
    public delegate void LockClosedHandler(object sender, LockClosedEventArgs e);
    public delegate void LockFilteredHandler(object sender, LockFilteredEventArgs e);
    public delegate void LockKeyFailedHandler(object sender, LockKeyFailedEventArgs e);
    public delegate void LockOpenHandler(object sender, LockOpenEventArgs e);
    public delegate void LockOperationHanler(object sender, LockOperationEventArgs e);
    public delegate void LockStatusHandler(object sender, LockStatusEventArgs e);
    public delegate void LockUpdatedHandler(object sender, LockUpdatedEventArgs e);
    public delegate void LockLogsRetrievedHandler(object sender, LogsRetrievedEventArgs e);
    public delegate void SecondaryLockStatusHandler(object sender, SecondaryLockStatusEventArgs e);
    public delegate void LockOutOfRangeHandler(object sender, LockOutOfRangeEventArgs e);
    #endregion

    /// <summary>
    /// Holds the locks reported since the last StartScan, in arrival order and without
    /// de-duplication, and is shared by reference with the stop-scan event arguments.
    /// </summary>
    private readonly List<LockInfo> locksFound = new List<LockInfo>();

    public LockManagerEventWrapper(ILog logger, IDevice device, IBleAdapter bleAdapter, EventManager eventManager = null)
    {
      // The callbacks object must exist before the LockManager, which takes it as a constructor
      // argument. It holds this wrapper so that manager notifications reach the events above.
      this.lockManagerCallbacks = new LockManagerCallbacks(this);  
      // The manager is always built with LockManagerFeature.Unspecified. eventManager may be null,
      // as the constructor default allows.
      this.lockManager = new LockManager(logger, this.lockManagerCallbacks, device, bleAdapter, eventManager, LockManagerFeature.Unspecified);
      this.logger = logger;
      this.device = device;
      this.bleAdapter = bleAdapter;
      this.eventManager = eventManager;
    }

    public LockManagerEventWrapper Create()
    {
      // Passes the result of bleAdapter.Create() rather than this adapter, while the logger,
      // device and event manager are reused as they are.
      return new LockManagerEventWrapper(this.logger, this.device, this.bleAdapter.Create(), this.eventManager);
    }

    public void StartScan(int scanDuration = 10)
    {
      // Clearing first keeps the list handed to OnStopScan limited to this scan.
      this.locksFound.Clear();
      this.lockManager.StartScan(scanDuration);
    }

    public void StartScan(LockScanOptions lockScanOptions)
    {
      // Does the same reset as the duration overload, but the scan settings come from the options
      // object.
      this.locksFound.Clear();
      this.lockManager.StartScan(lockScanOptions);
    }

    public void StopScan()
    {
      this.lockManager.StopScan();
    }

    public bool IsValidLock(int lockId)
    {
      return this.lockManager.IsValidLock(lockId);
    }

    public void Disconnect()
    {
      this.lockManager.Disconnect();
    }

    public void Disconnect(int lockId, int? doorId, string reason)
    {
      this.lockManager.Disconnect(lockId, doorId, reason);
    }

    /// <summary>
    /// Unlike StartScan, these scan helpers do not clear locksFound.
    /// </summary>
    public async Task<IEnumerable<LockInfo>> ScanForLocks(int[] lockIds, int scanDuration = 10)
    {
      return await this.lockManager.ScanForLocks(lockIds, scanDuration);
    }

    public async Task<LockInfo> ScanForLock(int lockId, int scanDuration = 10)
    {
      return await this.lockManager.ScanForLock(lockId, scanDuration);
    }

    public async Task<LockInfo> ScanForLockByAddress(string address, int scanDuration = 10)
    {
      return await this.lockManager.ScanForLockByAddress(address, scanDuration);
    }

    public void ExecuteLockOperation(LockOperationRequest lockOperationRequest)
    {
      this.lockManager.ExecuteLockOperation(lockOperationRequest);
    }

    /// <summary>
    /// The timeout defaults to 60 and is passed on unchanged. This overload yields a
    /// LockOpenResult, the next a LockOperationResult.
    /// </summary>
    public async Task<LockOpenResult> ExecuteLockOperationAsync(LockOpenRequest lockOpenRequest, int timeout = 60) {
      return await this.lockManager.ExecuteLockOperationAsync(lockOpenRequest, timeout);
    }

    public async Task<LockOperationResult> ExecuteLockOperationAsync(LockOperationRequest lockOperationRequest, int timeout = 60) {
      return await this.lockManager.ExecuteLockOperationAsync(lockOperationRequest, timeout);
    }

    public async Task<LockCloseResult> WaitForClosure(int timeout = 60) {
      return await this.lockManager.WaitForClosure(timeout);
    }

    #region Callbacks
    internal void EmitOnStartScan() =>
      this.OnStartScan?.Invoke(this, new EventArgs());

    /// <summary>
    /// Hands subscribers the live locksFound list rather than a copy, so its contents change if a
    /// later StartScan clears it or more locks are found.
    /// </summary>
    internal void EmitOnStopScan() =>
      this.OnStopScan?.Invoke(this, new StopScanEventArgs {
        LocksFound = this.locksFound
      });

    internal void EmitOnLockFound(LockInfo lockInfo) {
      // The lock is recorded before the event is raised, so it stays in the list even if a handler
      // throws.
      this.locksFound.Add(lockInfo);
      this.OnLockFound?.Invoke(this, new LockFoundEventArgs {
        LockInfo = lockInfo
      });
    }

    internal void EmitOnBleStateChanged(BleState bleState) =>
      this.OnBleStateChanged?.Invoke(this, new BleStateChangeEventArgs {
        State = bleState
      });

    /// <summary>
    /// The closed lock id is a long here, unlike the int ids of the filtered and key-failed events.
    /// </summary>
    internal void EmitOnLockClosed(long lockId, string reason) =>
      this.OnLockClosed?.Invoke(this, new LockClosedEventArgs {
        LockId = lockId,
        Reason = reason
      });

    internal void EmitOnLockFiltered(int lockId) =>
      this.OnLockFiltered?.Invoke(this, new LockFilteredEventArgs {
        LockId = lockId
      });

    internal void EmitOnLockKeyFailed(int lockId) =>
      this.OnLockKeyFailed?.Invoke(this, new LockKeyFailedEventArgs {
        LockId = lockId
      });

    internal void EmitOnLockOpenResult(LockOpenResult lockOpenResult) =>
      this.OnLockOpened?.Invoke(this, new LockOpenEventArgs {
        LockOpenResult = lockOpenResult
      });

    internal void EmitOnLockOperationResult(LockOperationResult lockOperationResult) =>
      this.OnLockOperation?.Invoke(this, new LockOperationEventArgs {
        LockOperationResult = lockOperationResult
      });

    internal void EmitOnLockStatus(Locks.LockOperation lockOperation, Locks.LockStep lockStep, string message)
    {
      // The general status event is raised first, whatever the step.
      this.OnLockStatus?.Invoke(this, new LockStatusEventArgs
      {
        LockOperation = lockOperation,
        LockStep = lockStep,
        Message = message
      });
      // Only GetStatus messages are parsed for out-of-range data. If Parse returns null, the
      // message carries none and no second event is raised.
      if (lockStep == LockStep.GetStatus)
      {
        LockOutOfRangeEventArgs outOfRangeArgs = LockOutOfRangeEventArgs.Parse(message);
          if (outOfRangeArgs != null)
        {
          this.OnLockOutOfRange?.Invoke(this, outOfRangeArgs);
        }
            
      }
    }

    internal void EmitOnLockUpdated(LockInfo lockInfo) =>
      this.OnLockUpdated?.Invoke(this, new LockUpdatedEventArgs{
        LockInfo = lockInfo
      });

    internal void EmitOnLogsRetrieved(int lockId, IEnumerable<LockLog> logs) =>
      this.OnLockLogs?.Invoke(this, new LogsRetrievedEventArgs {
        LockId = lockId,
        Logs = logs
      });

    internal void EmitOnSecondaryLockStatus(SecondaryLockStatusResult secondaryLockStatusResult) =>
      this.OnSecondaryLockStatus?.Invoke(this, new SecondaryLockStatusEventArgs {
        SecondaryLockStatusResult = secondaryLockStatusResult
      });
    #endregion
  }
}
