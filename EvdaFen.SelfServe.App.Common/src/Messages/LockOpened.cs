namespace EvdaFen.SelfServe.App.Common.Messages
{
    /// <summary>
    /// A rented lock has opened.
    /// </summary>
    public class LockOpened : BaseMessage
    {
        public int LockId { get; }

        public LockOpened(int lockId)
        {
            LockId = lockId;
        }
    }
}
