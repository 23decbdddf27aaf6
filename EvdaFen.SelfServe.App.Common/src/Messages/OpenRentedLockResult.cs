namespace EvdaFen.SelfServe.App.Common.Messages
{
    /// <summary>
    /// The outcome of opening a rented lock.
    /// </summary>
    public class OpenRentedLockResult : BaseMessage
    {
        public enum LockOpenResult
        {
            Success,
            NoKeyPresent,
            LockNotFound,
            IncorrectLockType,
            OperationFailed
        }

        public int LockId { get; }

        /// <summary>
        /// Defaults to Success, the enum's first member, until set; adding a member ahead of
        /// Success changes that default.
        /// </summary>
        public LockOpenResult Result { get; set; }

        public OpenRentedLockResult(int lockId)
        {
            LockId = lockId;
        }
    }
}
