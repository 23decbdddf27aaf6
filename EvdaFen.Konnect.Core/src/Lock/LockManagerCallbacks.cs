/*
 * Adapts the lock manager's callback interfaces to LockManagerEventWrapper. LockManager is given
 * an instance of this class and calls it for scan, BLE-state and lock notifications, and each
 * method passes its arguments unchanged to the wrapper's matching Emit method, which raises the
 * public event. The only state is the wrapper reference supplied at construction.
 */
using System.Collections.Generic;

using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock {
  internal class LockManagerCallbacks : IKonnectCallback, IBleStateChangedCallback, ILockInfoCallback {
    private readonly LockManagerEventWrapper wrapper;

    /// <summary>
    /// The wrapper passes itself in here while it is still being constructed, before it creates its
    /// LockManager.
    /// </summary>
    public LockManagerCallbacks(LockManagerEventWrapper wrapper) {
      this.wrapper = wrapper;
    }

    public void OnChanged(BleState state) {
      this.wrapper.EmitOnBleStateChanged(state);
    }

    public void OnLockClosed(long lockId, string reason) {
      this.wrapper.EmitOnLockClosed(lockId, reason);
    }

    public void OnLockFiltered(int lockId) {
      this.wrapper.EmitOnLockFiltered(lockId);
    }

    /// <summary>
    /// The wrapper adds the lock to its per-scan list before raising OnLockFound, and that list
    /// later feeds the stop-scan event.
    /// </summary>
    public void OnLockFound(LockInfo lockInfo) {
      this.wrapper.EmitOnLockFound(lockInfo);
    }

    public void OnLockKeyFailed(int lockId) {
      this.wrapper.EmitOnLockKeyFailed(lockId);
    }

    /// <summary>
    /// Ends up as the wrapper's OnLockOpened event.
    /// </summary>
    public void OnLockOpenResult(LockOpenResult lockOpenResult) {
      this.wrapper.EmitOnLockOpenResult(lockOpenResult);
    }

    public void OnLockOperationResult(LockOperationResult lockOperationResult) {
      this.wrapper.EmitOnLockOperationResult(lockOperationResult);
    }

    public void OnLockStatus(Locks.LockOperation lockOperation, LockStep lockStep, string message) {
      this.wrapper.EmitOnLockStatus(lockOperation, lockStep, message);
    }

    public void OnLockUpdated(LockInfo lockInfo) {
      this.wrapper.EmitOnLockUpdated(lockInfo);
    }

    public void OnLogsRetrieved(int lockId, IEnumerable<LockLog> logs) {
      this.wrapper.EmitOnLogsRetrieved(lockId, logs);
    }

    public void OnSecondaryLockStatus(SecondaryLockStatusResult secondaryLockStatusResult) {
      this.wrapper.EmitOnSecondaryLockStatus(secondaryLockStatusResult);
    }

    public void OnStartScan() {
      this.wrapper.EmitOnStartScan();
    }

    public void OnStopScan()
    {
      this.wrapper.EmitOnStopScan();
    }
  }
}
