namespace EvdaFen.Konnect.Core.Lock.Operations
{
    /// <summary>
    /// Ties the events of one open to a door and a correlation id. An auto session is one the
    /// request started itself because no correlation id was given.
    /// </summary>
    public class LockSession
    {
        public int LockId { get; }

        public int? DoorId { get; }

        public string CorrelationId { get; }

        public bool IsAutoSession { get; }

        public LockSession(int lockId, int? doorId, string correlationId, bool isAutoSession)
        {
            LockId = lockId;
            DoorId = doorId;
            CorrelationId = correlationId;
            IsAutoSession = isAutoSession;
        }
    }
}
