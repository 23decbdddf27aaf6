/*
 * Defines the request that adds an encrypted secondary key to a lock, optionally into a given
 * slot, and its result, which records the slot once success is reported.
 */
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;

namespace EvdaFen.Konnect.Core.Lock.Operations {
  public class AddSecondaryKeyRequest : LockOperationRequest {
    public short? Slot { get; }
    public string EncryptedKey { get; }

    public AddSecondaryKeyRequest(int? lockId, int userId, string key, short? slot, string encryptedKey) : base(LockOperation.AddSecondaryKey, lockId, userId, key) {
      this.Slot = slot;
      this.EncryptedKey = encryptedKey;
    }

    public AddSecondaryKeyRequest(int? lockId, int userId, string key, string encryptedKey) : this(lockId, userId, key, null, encryptedKey) {
    }

    /// <summary>
    /// The result is created before the capability check, so it exists even when the lock cannot
    /// take secondary keys; in that case false is returned and nothing runs. Otherwise the
    /// capability runs the request and true is returned.
    /// </summary>
    public override bool Execute(Locks.Lock @lock) {
      this.Result = new AddSecondaryKeyResult(this);
      var secondaryKeyCapability = @lock as ISecondaryKeyCapability;
      if (!(@lock is ISecondaryKeyCapability)) {
        return secondaryKeyCapability != null;
      }
      secondaryKeyCapability.Execute(this);
      return secondaryKeyCapability != null;
    }
  }

  public class AddSecondaryKeyResult : LockOperationResult {
    public short? Slot { get; private set; }

    public AddSecondaryKeyResult(LockOperationRequest request) : base(request) {
    }

    /// <summary>
    /// Slot stays null until this is called, and it is set before the base result is marked
    /// successful.
    /// </summary>
    public void Success(short slot) {
      Slot = slot;
      this.Success();
    }
  }
}
