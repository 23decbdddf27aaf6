/*
 * Builds and holds a chained lock operation. CustomOperationBuilder fills a CustomOperationRequest
 * with sub-requests that share the builder's lock id, user id and key: secondary key changes,
 * custom data updates and at most one open. Add keeps their order, index and last-operation flags,
 * and limits where the open may sit. Build copies the request-wide custom data and key
 * modification settings onto the first sub-request and sets the disconnect flag. On execution
 * every sub-request is pointed at the request's lock id, and the chain runs only on EleLock2
 * locks.
 */
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;

using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Operations {
  public class CustomOperationBuilder {
    private CustomOperationRequest customOperationRequest;
    /// <summary>
    /// Defaults to disconnecting after the chain, and is written into the request only by Build.
    /// </summary>
    private bool disconnect = true;

    public CustomOperationBuilder(int? lockId, int userId, string key) {
      this.customOperationRequest = new CustomOperationRequest(lockId, userId, key);
    }

    public CustomOperationBuilder(int userId, string key): this(null, userId, key) {}

    public CustomOperationBuilder WithName(string name) {
      this.customOperationRequest.Name = name;
      return this;
    }

    public CustomOperationBuilder WithKeyModification(ModifySecondaryKeyMode secondaryKeyModificationMode, TimeSpan secondaryKeyGracePeriod) {
      this.customOperationRequest.SecondaryKeyGracePeriod = secondaryKeyGracePeriod;
      this.customOperationRequest.SecondaryKeyModificationMode = secondaryKeyModificationMode;
      return this;
    }

    public CustomOperationBuilder WithCustomData(CustomData customData) {
      this.customOperationRequest.CustomData = customData;
      // Custom data is always stored on the request, but an update sub-request is queued only when
      // its length exceeds 1 and a lock id is known. With the user-id-only constructor nothing is
      // queued.
      if (customData.Length > 1 && this.customOperationRequest.LockId.HasValue) {
        this.customOperationRequest.Add(new UpdateCustomDataRequest(this.customOperationRequest.LockId.Value, this.customOperationRequest.UserId, this.customOperationRequest.Key, customData));
      }

      return this;
    }

    [Obsolete("Use overloaded version and pass lockInfo")]
    public CustomOperationBuilder WithClearCustomData() {
      // Stores a clear of length 1 directly, bypassing WithCustomData, so no update sub-request is
      // queued.
      this.customOperationRequest.CustomData = new ClearCustomData(1);
      return this;
    }

    public CustomOperationBuilder WithClearCustomData(LockInfo lockInfo) {
      // Sizes the clear to the lock's CustomDataMax and goes through WithCustomData, so the length
      // and lock id rule there decides whether an update is queued.
      return WithCustomData(new ClearCustomData(lockInfo.CustomDataMax));
    }

    public CustomOperationBuilder WithSecondaryKey(short slot, string encryptedKey) {
      try {
        // Each two-character pair is parsed as hex only to check the key. A non-hex character or
        // an odd length makes Convert or Substring throw, and that error is rethrown as an
        // ArgumentException carrying its text.
        var keyElements = Enumerable.Range(0, encryptedKey.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(encryptedKey.Substring(x, 2), 16)).ToArray();
      } catch (Exception e) {
        throw new ArgumentException($"Encrypted Key Invalid: {e}");
      }
      // The key string itself, not the parsed bytes, goes into the request.
      this.customOperationRequest.Add(new AddSecondaryKeyRequest(this.customOperationRequest.LockId, this.customOperationRequest.UserId, this.customOperationRequest.Key, slot, encryptedKey));
      return this;
    }

    /// <summary>
    /// Slot 0, the default, applies to every secondary key of the lock.
    /// </summary>
    public CustomOperationBuilder WithActivateSecondaryKey(short slot = 0)
    {
      this.customOperationRequest.Add(new ModifySecondaryKeyRequest(this.customOperationRequest.LockId, this.customOperationRequest.UserId, this.customOperationRequest.Key, slot, ModifySecondaryKeyMode.Activate, TimeSpan.FromSeconds(0)));

      return this;
    }

    public CustomOperationBuilder WithDeActivateSecondaryKey(short slot = 0) {
      // Uses a zero grace period, and the slot defaults to 0 as for activation.
      this.customOperationRequest.Add(new ModifySecondaryKeyRequest(this.customOperationRequest.LockId, this.customOperationRequest.UserId, this.customOperationRequest.Key, slot, ModifySecondaryKeyMode.DeActivate, TimeSpan.FromSeconds(0)));
      return this;
    }

    public CustomOperationBuilder WithRemoveSecondaryKey(short slot) {
      this.customOperationRequest.Add(new ModifySecondaryKeyRequest(this.customOperationRequest.LockId, this.customOperationRequest.UserId, this.customOperationRequest.Key, slot, ModifySecondaryKeyMode.Remove, TimeSpan.FromSeconds(0)));
      return this;
    }

    public CustomOperationBuilder WithRemoveAllSecondaryKeys() {
      // Uses the ModifySecondaryKeyRequest overload that takes no slot.
      this.customOperationRequest.Add(new ModifySecondaryKeyRequest(this.customOperationRequest.LockId, this.customOperationRequest.UserId, this.customOperationRequest.Key, ModifySecondaryKeyMode.Remove, TimeSpan.FromSeconds(0)));
      return this;
    }

    public CustomOperationBuilder WithOpen(int doorId = 0, int lastKnownLogId = 0, TimeSpan? lockSessionTimeout = null) {
      // Door id and last known log id default to 0, and a null session timeout is passed on as it
      // is.
      var lockOpenRequest = new LockOpenRequest(this.customOperationRequest.LockId, doorId, this.customOperationRequest.UserId, this.customOperationRequest.Key) {
        LastKnownLogId = lastKnownLogId,
        LockSessionTimeout = lockSessionTimeout
      };
      // Add throws if an open is already present. An open added after other operations blocks any
      // further additions.
      this.customOperationRequest.Add(lockOpenRequest);
      return this;
    }

    public CustomOperationBuilder WithLockOperationFilter(LockOperationFilter lockOperationFilter) {
      this.customOperationRequest.LockOperationFilter = lockOperationFilter;
      return this;
    }

    public CustomOperationBuilder WithKeepConnectionActive() {
      this.disconnect = false;
      return this;
    }

    public CustomOperationRequest Build() {
      // An empty chain yields null rather than a request, so callers must check for it.
      if (this.customOperationRequest.LockOperations.Count == 0) {
        return null;
      }
      var lockOperation = this.customOperationRequest.LockOperations.First();
      // The request-level custom data and key modification settings travel on the first
      // sub-request only. Later sub-requests keep their own values.
      lockOperation.CustomData = this.customOperationRequest.CustomData;
      lockOperation.SecondaryKeyGracePeriod = this.customOperationRequest.SecondaryKeyGracePeriod;
      lockOperation.SecondaryKeyModificationMode = this.customOperationRequest.SecondaryKeyModificationMode;

      this.customOperationRequest.Disconnect = this.disconnect;
      return this.customOperationRequest;
    }
  }

  public class CustomOperationRequest : LockOperationRequest {
    public string Name { get; set; }
    /// <summary>
    /// Position of the single open request in LockOperations, or null when there is none.
    /// </summary>
    private int? lockOpenIndex;

    public bool LockOpenRequestsPresent => this.lockOpenIndex != null;

    public List<LockOperationRequest> LockOperations { get; } = new List<LockOperationRequest>();

    public bool Disconnect { get; set; } = true;

    internal CustomOperationRequest(int userId, string key): base(LockOperation.Custom, userId, key) {
    }

    internal CustomOperationRequest(int? lockId, int userId, string key) : base(LockOperation.Custom, lockId, userId, key) {
    }

    public CustomOperationResult Result { get; protected set; }

    public void Add(LockOperationRequest request) {
      // Example: with the open added first (index 0), later key changes are accepted. With a key
      // change and then the open (index 1), any further Add throws. A second open always throws,
      // and a rejected request leaves the list unchanged.
      if (request is LockOpenRequest) {
        if (this.LockOpenRequestsPresent) {
          throw new ArgumentException("Only a single LockOpenRequest expected");
        }

        this.lockOpenIndex = this.LockOperations.Count;
      } else if (this.lockOpenIndex.GetValueOrDefault() != 0) {
        throw new ArgumentException("Lock Operation only permitted after lock open when lock open is the first operation.");
      }

      // Only the newest request keeps IsLastCustomOperation true, and its CustomOperationIndex is
      // its position in the list.
      foreach (var lockOperation in this.LockOperations) {
        lockOperation.IsLastCustomOperation = false;
      }

      request.IsLastCustomOperation = true;
      request.CustomOperationIndex = this.LockOperations.Count;
      this.LockOperations.Add(request);
    }

    /// <summary>
    /// Overwrites every sub-request's lock id with this request's, even when it is null.
    /// </summary>
    protected void ResetLockIds() {
      foreach (var operation in this.LockOperations) {
        operation.LockId = this.LockId;
      }
    }

    public override bool Execute(Locks.Lock @lock) {
      // Sub-requests built without a lock id then target the same lock as the chain.
      this.ResetLockIds();
      this.Result = new CustomOperationResult(this);

      (@lock as EleLock2)?.Execute(this);
      return true;
    }
  }
}
