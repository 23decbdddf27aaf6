/*
 * Open command for a lock. The constructor derives a correlation id, and Execute attaches a fresh
 * LockOpenResult before passing itself to the lock, returning true whatever the lock does.
 */
using System;
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations {
    public class LockOpenRequest : LockOperationRequest {
        public int? DoorId { get; private set; }

        public string NewKey { get; set; }

        public string NewKeyEncrypted { get; set; }

        public int LastKnownLogId { get; set; }

        internal bool IsAutoSession { get; }

        public string CorrelationId { get; }

        internal int? CorrelationIdInt { get; }

        public short? SecondaryKeySlot { get; set; }

        public string SecondaryEncryptedKey { get; set; }

        private TimeSpan? lockSessionTimeout;

        public TimeSpan? LockSessionTimeout {
            get => lockSessionTimeout;
            // Non-null values are clamped to between Consts.LOCK_SESSION_MIN and 65535 seconds,
            // e.g. 70000 s is stored as 65535 s; null is stored unchanged.
            set {
                if (value != null) {
                    var seconds = value.Value.TotalSeconds;
                    if (seconds < Consts.LOCK_SESSION_MIN) {
                        value = TimeSpan.FromSeconds(Consts.LOCK_SESSION_MIN);
                    } else if (seconds > 65535) {
                        value = TimeSpan.FromSeconds(65535);
                    }
                }

                lockSessionTimeout = value;
            }
        }

        public int BatteryLevelEventThreshold { get; set; } = Int32.MaxValue;

        public LockOpenRequest(int? lockId, int? doorId, int userId, string key, int lastKnownLogId = 0, string correlationId = null) : base(LockOperation.Open, lockId, userId, key) {
            DoorId = doorId;
            LastKnownLogId = lastKnownLogId;

            // A null or blank correlationId marks an auto session and gets a generated id.
            IsAutoSession = string.IsNullOrWhiteSpace(correlationId);
            if (IsAutoSession) {
                if (lockId != null) {
                    // Whole seconds since the Unix epoch in UTC; the id reads lockId_seconds, e.g.
                    // "12_1000" for lock 12 at second 1000, using LockId already set by the base
                    // constructor.
                    var nowSeconds = Convert.ToInt32(Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds));
                    CorrelationIdInt = nowSeconds;
                    CorrelationId = $"{LockId}_{CorrelationIdInt}";
                } else
                    CorrelationId = Guid.NewGuid().ToString();
            } else
                CorrelationId = correlationId;
        }

        public override bool Execute(Locks.Lock @lock) {
            Result = new LockOpenResult(this);

            @lock.Execute(this);

            return true;
        }
    }
}
