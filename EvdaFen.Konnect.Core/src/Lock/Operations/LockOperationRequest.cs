/*
 * Base type for lock commands plus several concrete requests. Every request gets a new RequestId
 * and has its key checked as hex at construction. Execute implementations assign a typed Result
 * and hand the request to the lock when it implements the matching capability interface, returning
 * whether it was handed over; Result holds the outcome object.
 */
using System;
using System.Linq;

// ReSharper disable InvertIf

namespace EvdaFen.Konnect.Core.Lock.Operations
{
    public abstract class LockOperationRequest
    {
        // ReSharper disable once InconsistentNaming
        public int? ReconnectAttempts;

        /// <summary>
        /// A fresh GUID per instance, exposed again as the result's RequestId.
        /// </summary>
        public Guid RequestId { get; } = Guid.NewGuid();

        public int? LockId { get; set; }

        public int UserId { get; }

        public string Key { get; set; }

        public Locks.LockOperation LockOperation { get; }

        /// <summary>
        /// Assigned inside subclass Execute methods; a repeated Execute replaces the earlier
        /// result.
        /// </summary>
        public LockOperationResult Result { get; protected set; }

        public CustomData CustomData { get; set; }

        public int? CustomOperationIndex { get; set; }

        /// <summary>
        /// True for any request given a position within a custom operation, including index 0.
        /// </summary>
        public bool IsMemberOfCustomOperation => CustomOperationIndex.HasValue;

        public bool? IsLastCustomOperation { get; set; }

        public TimeSpan? SecondaryKeyGracePeriod { get; set; }

        public ModifySecondaryKeyMode SecondaryKeyModificationMode { get; set; }

        public LockClosureDetectionMethod LockClosureDetectionMethod { get; set; }

        public TimeSpan? LockClosureOfflineTimeout { get; set; }

        public LockOperationFilter LockOperationFilter { get; set; }

        /// <summary>
        /// Sets UserId, validated Key and operation type; LockId stays null unless the other
        /// constructor is used or it is set later.
        /// </summary>
        public LockOperationRequest(Locks.LockOperation lockOperation, int userId, string key)
        {
            UserId = userId;
            Key = ValidateKey(key);
            LockOperation = lockOperation;
        }

        /// <summary>
        /// Chains to the key-validating constructor first, so an invalid key throws before LockId
        /// is set.
        /// </summary>
        public LockOperationRequest(Locks.LockOperation lockOperation, int? lockId, int userId, string key) : this(lockOperation, userId, key)
        {
            LockId = lockId;
        }

        public abstract bool Execute(Locks.Lock @lock);

        public static string ValidateKey(string key) {
            // Null, empty or whitespace keys throw ArgumentNullException.
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "No key provided");

            // A leading "0x" in any case is dropped, e.g. "0xA1B2" returns "A1B2"; the remaining
            // characters keep their case.
            var sanitizedKey = key.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase) ? key.Substring(2) : key;

            try {
                // Parses each pair of characters as a hex byte only to check them; the bytes are
                // discarded. An odd length makes the last Substring fail, e.g. "ABC" fails at
                // index 2, and non-hex pairs fail in Convert.ToByte; both become FormatException.
                var _ = Enumerable.Range(0, sanitizedKey.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(sanitizedKey.Substring(x, 2), 16)).ToArray();
            }
            catch (Exception e)
            {
                throw new FormatException("Invalid key", e);
            }

            // Returned without the prefix and stored as Key.
            return sanitizedKey;
        }
    }

    public class ModifySecondaryKeyRequest : LockOperationRequest
    {
        public short Slot { get; }

        public ModifySecondaryKeyMode Mode { get; }

        public TimeSpan? GracePeriod { get; }

        public ModifySecondaryKeyRequest(int? lockId, int userId, string key, short slot, ModifySecondaryKeyMode mode, TimeSpan? gracePeriod) : base(Locks.LockOperation.ModifySecondaryKey, lockId, userId, key)
        {
            Slot = slot;
            Mode = mode;
            GracePeriod = gracePeriod;
        }

        /// <summary>
        /// Uses slot 0 when no slot is given.
        /// </summary>
        public ModifySecondaryKeyRequest(int? lockId, int userId, string key, ModifySecondaryKeyMode mode, TimeSpan? gracePeriod) : this(lockId, userId, key, 0, mode, gracePeriod)
        {
        }

        public override bool Execute(Locks.Lock @lock)
        {
            // Result is set even when the lock lacks the capability and false is returned.
            Result = new ModifySecondaryKeyResult(this);

            if (@lock is Locks.Capabilities.ISecondaryKeyCapability secondaryKeyCapability)
            {
                secondaryKeyCapability.Execute(this);
                return true;
            }

            return false;
        }
    }

    public class RebootLockRequest : LockOperationRequest
    {
        /// <summary>
        /// Takes a non-null lock id, unlike the base constructor's nullable one.
        /// </summary>
        public RebootLockRequest(int lockId, int userId, string key) : base(Locks.LockOperation.Reboot, lockId, userId, key)
        {
        }

        public override bool Execute(Locks.Lock @lock)
        {
            Result = new RebootLockResponse(this);

            // Only EleLock2 locks handle a reboot; any other lock returns false.
            if (@lock is Locks.EleLock2 eleLock2)
            {
                eleLock2.Execute(this);
                return true;
            }

            return false;
        }
    }

    public class SetBatteryAdvertisingUnitRequest : LockOperationRequest
    {
        public BatteryAdvertisingUnit BatteryAdvertisingUnit { get; set; }

        public SetBatteryAdvertisingUnitRequest(int lockId, int userId, string key, BatteryAdvertisingUnit batteryAdvertisingUnit) : base(Locks.LockOperation.SetBatteryAdvertisingUnit, lockId, userId, key)
        {
            BatteryAdvertisingUnit = batteryAdvertisingUnit;
        }

        public override bool Execute(Locks.Lock @lock)
        {
            // This capability check comes before Result is assigned, so on a lock without
            // BatteryLevelVoltageAvailable the method returns false without setting Result.
            if (!@lock.LockInfo.LockCapabilities.Contains(Locks.Capabilities.LockCapabilities.BatteryLevelVoltageAvailable))
            {
                return false;
            }

            Result = new SetBatteryAdvertisingUnitResult(this);

            // Returns false also when the capability flag is present but the lock lacks the
            // interface; Result is then already set.
            if (@lock is Locks.Capabilities.ISetBatteryAdvertisingUnit batteryUnit)
            {
                batteryUnit.Execute(this);
                return true;
            }

            return false;
        }
    }

    public class SetLockSessionDefaultTimeoutRequest : LockOperationRequest
    {
        public TimeSpan Timeout { get; }

        public SetLockSessionDefaultTimeoutRequest(int lockId, int userId, string key, TimeSpan timeout) : base(Locks.LockOperation.SetLockSessionDefaultTimeout, lockId, userId, key) {
            // The timeout is stored as given, with no clamping, unlike
            // LockOpenRequest.LockSessionTimeout.
            Timeout = timeout;
        }

        public override bool Execute(Locks.Lock @lock) {
            Result = new SetLockSessionDefaultTimeoutResult(this);

            // Needs both the interface and the LockSession capability; failing either returns
            // false with Result already set.
            if (@lock is Locks.Capabilities.ISetLockSessionDefaultTimeout lockSessionTimeout && @lock.LockInfo.LockCapabilities.Contains(Locks.Capabilities.LockCapabilities.LockSession)) {
                lockSessionTimeout.Execute(this);
                return true;
            }

            return false;
        }
    }

    public class UpdateBleAdvertisingRateRequest : LockOperationRequest
    {
        public short Rate { get; }

        public UpdateBleAdvertisingRateRequest(int lockId, int userId, string key, short rate) : base(Locks.LockOperation.ChangeBleAdvertisingRate, lockId, userId, key)
        {
            Rate = rate;
        }

        public override bool Execute(Locks.Lock @lock)
        {
            Result = new UpdateBleAdvertisingRateResult(this);

            if (@lock is Locks.Capabilities.ISetBleAdvertisingRateCapability capability)
            {
                capability.Execute(this);
                return true;
            }

            return false;
        }
    }


    public class UpdateCustomDataRequest : LockOperationRequest
    {
        public UpdateCustomDataRequest(int lockId, int userId, string key, CustomData customData) : base(Locks.LockOperation.UpdateCustomData, lockId, userId, key)
        {
            // The payload goes in the inherited CustomData property.
            CustomData = customData;
        }

        public override bool Execute(Locks.Lock @lock)
        {
            Result = new UpdateCustomDataResult(this);

            if (@lock is Locks.Capabilities.IUpdateCustomDataCapability updateCustomData)
            {
                updateCustomData.Execute(this);
                return true;
            }

            return false;
        }
    }

    public class UpdateFirmwareRequest : LockOperationRequest
    {
        /// <summary>
        /// Unlike the controller key passed to the base, this key is not validated.
        /// </summary>
        public string BootloaderKey { get; }

        public byte[] Firmware { get; }

        /// <summary>
        /// Not set by the constructor, so it starts at 0.
        /// </summary>
        public int StartRow { get; set; }

        public UpdateFirmwareRequest(int lockId, int userId, string controllerKey, string bootloaderKey, byte[] firmware) : base(Locks.LockOperation.UpdateFirmware, lockId, userId, controllerKey)
        {
            BootloaderKey = bootloaderKey;
            Firmware = firmware;
        }

        public override bool Execute(Locks.Lock @lock)
        {
            Result = new UpdateFirmwareResult(this);

            if (@lock is Locks.Capabilities.IOTABootloadingCapability otaBootloader)
            {
                otaBootloader.Execute(this);
                return true;
            }

            return false;
        }
    }
}
