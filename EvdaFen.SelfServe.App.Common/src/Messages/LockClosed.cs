namespace EvdaFen.SelfServe.App.Common.Messages
{
    /// <summary>
    /// A rented lock has closed, or is assumed closed.
    /// </summary>
    public class LockClosed : BaseMessage
    {
        public int LockId { get; }

        public LockClosed(int lockId)
        {
            LockId = lockId;
        }
    }
}
