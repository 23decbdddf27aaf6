namespace EvdaFen.SelfServe.App.Common.Messages
{
    /// <summary>
    /// Asks for the rented lock with this id to be opened; an OpenRentedLockResult answers it.
    /// </summary>
    public class OpenRentedLockRequest : BaseMessage
    {
        public int LockId { get; }

        public OpenRentedLockRequest(int lockId)
        {
            LockId = lockId;
        }
    }
}
